/*
 * Makes a project XML carry the data model version taken from the injected component versions. If
 * a DataModelVersion node already exists, it is overwritten only when its major version matches
 * the current one. Otherwise a new node holding the current version is inserted inside the Project
 * element.
 */
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Parser;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Interfaces.Import;
using Selsatia.Sollemex.Universal.Version;

namespace Selsatia.Sollemex.Core.Import
{
    public class ProjectVersionUpdater : IProjectVersionUpdater
    {
        private const string DatamodelVersion = "DataModelVersion";
        private readonly IComponentVersions componentVersion;

        public ProjectVersionUpdater(IComponentVersions componentVersion)
        {
            this.componentVersion = componentVersion;
        }

        public void PatchDataModelVersion(XElement projectXml)
        {   
            var helper = new ConfigurationServiceClient.Parser.XmlInterpreter(projectXml);
            var dataModelVersion = componentVersion.DataModel.ToString();

            if (helper.HasNode(DatamodelVersion))
            {
                PatchMinorVersionChange(helper);
                return;
            }

            helper.InsertNodeInsideOfParent("Project", DatamodelVersion, dataModelVersion);
        }

        private void PatchMinorVersionChange(ConfigurationServiceClient.Parser.XmlInterpreter xmlInterpreter)
        {
            var version = xmlInterpreter.GetNodeValue(DatamodelVersion);
            var parsedVersion = SemVersion.Parse(version, false);

            // For example, with a current version of 2.3.0, a stored 2.1.0 becomes 2.3.0, while a
            // stored 1.4.0 is left unchanged.
            if (parsedVersion.Major == componentVersion.DataModel.Major)
            {
                xmlInterpreter.SetNode(DatamodelVersion, componentVersion.DataModel.ToString());
            }
        }
    }
}

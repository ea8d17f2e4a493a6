/*
 * Reads only the two version strings from a project XML element. It turns each into a version
 * value through the ToVersion extension and returns them together as a ProjectModelVersion. A new
 * interpreter is created for each call.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Interfaces.Project;
using Selsatia.Sollemex.Universal.Extensions;
using JetBrains.Annotations;
using System;
using System.Xml.Linq;

namespace Selsatia.Sollemex.Core.Project.Parsing
{
    public class ProjectModelVersionParser : IProjectModelVersionParser
    {
        private readonly Func<XElement, IXmlInterpreter> xmlInterpreterCreator;

        public ProjectModelVersionParser([NotNull] Func<XElement, IXmlInterpreter> xmlInterpreterCreator)
        {
            this.xmlInterpreterCreator = xmlInterpreterCreator;
        }

        public IProjectVersion Parse(XElement xmlFile)
        {
            var xmlInterpreter = xmlInterpreterCreator(xmlFile);
            return new ProjectModelVersion
            {
                Version = xmlInterpreter.GetNodeValue("Version").ToVersion(),
                DataModelVersion = xmlInterpreter.GetNodeValue("DataModelVersion").ToVersion()
            };
        }
    }
}

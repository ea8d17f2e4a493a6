/*
 * Migrates imported XML entries by marking at most one subdevice as the visualisation master and
 * by setting the trusted intercom flag on every project entry. Entries are visited in list order.
 * A flag passed by reference across the subdevice calls records whether a master has been chosen.
 * The result is always reported as a success.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Import;
using Selsatia.Sollemex.Core.Interfaces.Import;
using Selsatia.Sollemex.Universal.Infrastructure;

namespace Selsatia.Sollemex.Core.Import
{
    public class MajorChangeHandler6To7 : IMajorChangeHandler
    {
        private struct ProjectCollection
        {
            public const string SubDevices = "subdevices";
            public const string Projects = "projects";
        }

        private struct XmlContent
        {
            public const string ApplicationTypeVisu = "Visu";
        }

        private readonly Func<XElement, IXmlInterpreter> xmlInterpreterCreator;

        public MajorChangeHandler6To7(Func<XElement, IXmlInterpreter> xmlInterpreterCreator)
        {
            this.xmlInterpreterCreator = xmlInterpreterCreator;
        }

        public IMajorChangeResult Execute(IList<IEntry> listOfEntries, string newProjectId)
        {
            var xmlEntries = listOfEntries.OfType<IXmlEntry>().ToList();
            var wasVisuMasterSet = false;
            foreach (var entry in xmlEntries)
            {
                // Collection names are compared exactly and case-sensitively; entries in other
                // collections are left unchanged.
                if (entry.Collection.Equals(ProjectCollection.SubDevices))
                {
                    UpdateVisuMaster(entry, ref wasVisuMasterSet);
                }
                else if (entry.Collection.Equals(ProjectCollection.Projects))
                {
                    UpdateProjectIntercom(entry);
                }
            }

            return new MajorChangeResult
            {
                Status = MajorChangeResultStatus.Success,
                Message = string.Empty
            };
        }

        private void UpdateVisuMaster(IXmlEntry subdevice, ref bool wasVisuMasterSet)
        {
            // Once a master has been chosen, every later subdevice skips this block and is written
            // false.
            if (!wasVisuMasterSet)
            {
                var xmlInterpreter = xmlInterpreterCreator(subdevice.Content);
                var applicationType = xmlInterpreter.GetNodeValue("ApplicationTypes");

                // ApplicationTypes holds space-separated names; "Control visu" matches because the
                // comparison ignores case.
                if (applicationType.Split(' ').Any(entry => entry.Equals("Visu", System.StringComparison.InvariantCultureIgnoreCase)))
                {
                    subdevice.Content.SetElementValue(XmlNamespace.Configuration + "IsVisuMaster", true);
                    wasVisuMasterSet = true;
                    return;
                }
            }

            // Subdevices without a Visu type are written false too, so every subdevice ends with
            // an explicit IsVisuMaster element.
            subdevice.Content.SetElementValue(XmlNamespace.Configuration + "IsVisuMaster", false);
        }
        private void UpdateProjectIntercom(IXmlEntry project)
        {
            // Overwrites any existing value; XElement.SetElementValue adds the element when it is
            // missing.
            project.Content.SetElementValue(XmlNamespace.Configuration + "TrustedIntercom", true);
        }
    }
}

/*
 * Upgrades a list of imported entries in place, in four passes over the same list in a fixed
 * order. The first fills empty sort indexes on association ends from the SmartIndex of the entity
 * each end points to. The second adds NTP elements to every entry in the "projects" collection.
 * The third gives each device tile a LogicalName built from its Name, and the last drops one
 * obsolete visualization setting from "applications". Each logical name issued is recorded in a
 * set that is handed back to the validator on later calls, and the result always reports Completed
 * with an empty message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Import;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Core.Interfaces.Import;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Infrastructure;

namespace Selsatia.Sollemex.Core.Import
{
    public class MajorChangeHandler3To4 : IMajorChangeHandler
    {
        private readonly IPropertyValidator propertyNameValidator;
        /// <summary>
        /// This is instance state, so names issued earlier by the same handler instance stay in the
        /// set and are passed to every later CreateLogicalName call.
        /// </summary>
        private readonly HashSet<string> usedLogicalName = new HashSet<string>();

        public MajorChangeHandler3To4(IPropertyValidator propertyNameValidator)
        {
            this.propertyNameValidator = propertyNameValidator;
        }

        /// <inheritdoc />
        /// <summary>
        /// Fills empty association sort indexes from the smart index of the ends
        /// Adds the NTP settings to the projects
        /// Adds a LogicalName created from the name to all device tiles
        /// Removes the obsolete visualization settings
        /// </summary>
        public IMajorChangeResult Execute(IList<IEntry> entries, string newProjectId)
        {
            entries
                .Where(IsAssociation)
                .Foreach(association => FixAssociationEntry(association, entries));

            entries
                .Where(entry => entry.Collection.Equals("projects"))
                .Foreach(AddNtpSettings);

            entries
                .Where(IsDeviceTile)
                .Foreach(AddLogicalName);

            // Only the first "applications" entry whose EntityName is "visueditor" is removed; any
            // further matches stay in the list.
            entries.Remove(entries.FirstOrDefault(entry => entry.Collection.Equals("applications") && IsObsoleteVisuSetting(entry)));

            return new MajorChangeResult()
            {
                Status = MajorChangeResultStatus.Completed,
                Message = string.Empty
            };
        }

        private static bool IsAssociation(IEntry entry)
        {
            // Only the element's local name is compared, so the namespace of the root element
            // plays no part.
            return entry is IAssocEntry assoc && assoc.Content.Name.LocalName.Equals("Association");
        }

        private static bool IsDeviceTile(IEntry entry)
        {
            return entry is IXmlEntry xmlEntry && xmlEntry.Content.Name.LocalName.Equals("DeviceTile");
        }

        private static bool IsObsoleteVisuSetting(IEntry entry)
        {
            // SingleOrDefault throws if the content holds more than one EntityName descendant, at
            // any depth.
            return entry is IXmlEntry xmlEntry
                   && xmlEntry.Content.Descendants().SingleOrDefault(element => element.Name.LocalName.Equals("EntityName"))?.Value == "visueditor";
        }

        private void AddLogicalName(IEntry entry)
        {
            if (entry is IXmlEntry xmlEntry)
            {
                // The name is null when the tile has no Name descendant, and more than one Name
                // descendant makes SingleOrDefault throw.
                var name = xmlEntry.Content.Descendants().SingleOrDefault(d => d.Name.LocalName.Equals("Name"))?.Value;
                var newLogicalName = this.propertyNameValidator.CreateLogicalName(usedLogicalName, name);
                usedLogicalName.Add(newLogicalName);
                // The new element is appended as the last child of the tile's root, in the
                // configuration namespace.
                xmlEntry.Content.Add(new XElement(XmlNamespace.Configuration + "LogicalName", newLogicalName));
            }
        }

        private void AddNtpSettings(IEntry entry)
        {
            if (entry is IXmlEntry xmlEntry)
            {
                // An XElement built from a bool stores its text as "true", and the server address
                // is written as an empty element.
                xmlEntry.Content.Add(new XElement(XmlNamespace.Configuration + "NtpActive", true));
                xmlEntry.Content.Add(new XElement(XmlNamespace.Configuration + "NtpServerAddress", string.Empty));
            }
        }

        private void FixAssociationEntry(IEntry entry, IList<IEntry> entries)
        {
            if (entry is IAssocEntry assocEntry)
            {
                foreach (XElement associationEntry in assocEntry.Content.Elements())
                {
                    var href = associationEntry.Attribute("href")?.Value;
                    // The id is the text after the last '/', skipping one more character, so
                    // "devices/_42" gives "42".
                    var id = href?.Substring(href.LastIndexOf('/') + 2);

                    // Each end must point to an XML entry whose file name ends with that id plus
                    // ".xml"; First throws when none matches.
                    var endEntry = entries
                        .OfType<IXmlEntry>()
                        .First(candidate => candidate.FileName.EndsWith(id + ".xml"));
                    var endEntrySmartIndex = endEntry.Content.Element(XmlNamespace.Configuration + "SmartIndex");

                    // SortIndex for programingtable datapoint was not existing previously
                    if (endEntrySmartIndex != null && associationEntry.Attribute("sortindex") is XAttribute sortIndex &&
                        string.IsNullOrEmpty(sortIndex.Value))
                    {
                        // Only an existing but empty sortindex attribute is filled, and only when
                        // the target entity has a SmartIndex; non-empty sort indexes are kept.
                        sortIndex.Value = endEntrySmartIndex.Value;
                    }
                }
            }
        }
    }
}

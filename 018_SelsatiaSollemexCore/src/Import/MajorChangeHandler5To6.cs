/*
 * Rewrites imported XML entries for this data-model step: users get a SmartIndex, projects get
 * fixed portal settings and a derived remote-access flag, and device tiles copy their device's
 * logical name. Execute first gathers entries of the devices collection into an instance list,
 * which ChangeLogicalName then searches, so devices must be gathered before tiles are processed.
 * Collection names are compared exactly and case-sensitively, and the result is success with an
 * empty message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Import;
using Selsatia.Sollemex.Core.Interfaces.Import;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Infrastructure;

namespace Selsatia.Sollemex.Core.Import
{
    public class MajorChangeHandler5To6 : IMajorChangeHandler
    {
        private readonly System.Func<XElement, IXmlInterpreter> xmlInterpreterCreator;
        private readonly IList<IXmlEntry> devices = new List<IXmlEntry>();
        /// <summary>
        /// Numbers users that lack a UniqueUserId; it is held per instance, starts at 1 and only
        /// ever increases.
        /// </summary>
        private int currentUserId = 1;

        public MajorChangeHandler5To6(System.Func<XElement, IXmlInterpreter> xmlInterpreterCreator)
        {
            this.xmlInterpreterCreator = xmlInterpreterCreator;
        }

        public IMajorChangeResult Execute(IList<IEntry> listOfEntries, string newProjectId)
        {
            var entries = listOfEntries.OfType<IXmlEntry>().ToList();
            foreach (var device in entries.Where(entry => entry.Collection.Equals("devices")))
            {
                this.devices.Add(device);
            }

            entries.Where(entry => entry.Collection.Equals("users")).ForEach(this.PatchUserSmartIndices);
            entries.Where(entry => entry.Collection.Equals("projects")).ForEach(this.ResetSelsatiaPortalSettings);
            entries.Where(entry => entry.Collection.Equals("projects")).ForEach(this.SetIsRemoteAccessActive);

            entries.Where(entry => entry.Collection.Equals("devicetiles")).ForEach(this.ChangeLogicalName);

            var result = new MajorChangeResult()
            {
                Status = MajorChangeResultStatus.Success,
                Message = string.Empty
            };
            return result;
        }

        private void ChangeLogicalName(IXmlEntry deviceTileEntry)
        {
            // SingleOrDefault yields null when the tile has no DeviceId element and throws when it
            // has more than one.
            var deviceId = deviceTileEntry.Content.Descendants().SingleOrDefault(d => d.Name.LocalName.Equals("DeviceId"))?.Value;

            foreach (var device in this.devices)
            {
                var entityId = device.Content.Descendants().SingleOrDefault(d => d.Name.LocalName.Equals("EntityId"))?.Value;
                if (entityId == deviceId)
                {
                    var logicalName = this.xmlInterpreterCreator(device.Content).GetNodeValue("LogicalName");

                    // A matching device with an empty logical name is passed over and the search
                    // goes on; the first match that has a name wins and ends the method.
                    if (logicalName != string.Empty)
                    {
                        deviceTileEntry.Content.SetElementValue(XmlNamespace.Configuration + "LogicalName", logicalName);
                        return;
                    }
                }
            }
        }

        private void SetIsRemoteAccessActive(IXmlEntry project)
        {
            var xmlInterpreter = this.xmlInterpreterCreator(project.Content);

            // Remote access counts as active when either the OpenVPN flag or the portal flag is
            // true; XmlConvert writes the result as lowercase true or false.
            bool isRemoteAccessActive = xmlInterpreter.GetCustomTypeValue<bool>("UseOpenVPN")
                                        || xmlInterpreter.GetCustomTypeValue<bool>("UseSelsatiaPortal");

            project.Content.SetElementValue(XmlNamespace.Configuration + "IsRemoteAccessActive", XmlConvert.ToString(isRemoteAccessActive));
        }

        private void ResetSelsatiaPortalSettings(IXmlEntry project)
        {
            project.Content.SetElementValue(XmlNamespace.Configuration + "PortalServer", "deviceportal.example");
            project.Content.SetElementValue(XmlNamespace.Configuration + "UpdateInterval", "15");
        }

        private void PatchUserSmartIndices(IXmlEntry userEntry)
        {
            var userId = this.xmlInterpreterCreator(userEntry.Content).
                         GetNodeValue("UniqueUserId");

            if (string.IsNullOrWhiteSpace(userId))
            {
                // Example: users with ids empty, 7 and empty, in that order, receive SmartIndex 1,
                // 7 and 2, because the post-increment returns the old value.
                userId = $"{this.currentUserId++}";
            }

            userEntry.Content.SetElementValue(XmlNamespace.Configuration + "SmartIndex", userId);
        }
    }
}

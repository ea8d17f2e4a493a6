/*
 * Serializes a control-unit sub-device into a ControlUnit element followed by a COMPONENT
 * translation element. The name used for both comes from the physical device that is the
 * sub-device's parent in the repository, not from the sub-device itself. The general component
 * parser fills in the shared attributes.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces.Parser;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces.Parser.As2Config;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Parser.As2Config
{
    public class ControlUnitDeviceParser : IComponentParser<IAlarmSystemSubDeviceModel>
    {
        private readonly IGeneralComponentParser generalComponentParser;
        private readonly IRepositoryFactory repositoryFactory;

        public ControlUnitDeviceParser(IGeneralComponentParser generalComponentParser, IRepositoryFactory repositoryFactory)
        {
            this.generalComponentParser = generalComponentParser;
            this.repositoryFactory = repositoryFactory;
        }

        /// <summary>
        /// Accepts any non-null device; the channel list is not consulted.
        /// </summary>
        public bool CanSerialize(IAlarmSystemSubDeviceModel device, IEnumerable<IChannelModel> associatedChannels)
        {
            return device != null;
        }

        public IEnumerable<XElement> Serialize(IAlarmSystemSubDeviceModel device, IEnumerable<IChannelModel> associatedChannels, IAlarmSystemSubDeviceModel parent, ISecurityAreaModel associatedSecurityArea)
        {
            var xml = new XElement("ControlUnit");

            string deviceName;
            // Because Serialize is an iterator, this lookup runs only when the caller starts
            // enumerating, and the repository is disposed before the first element is yielded.
            using (var repository = this.repositoryFactory.CreateRepository())
            {
                var physicalDevice = repository.GetParent<IPhysicalDeviceModel>(device);
                deviceName = physicalDevice.EntityName;
            }
            
            this.generalComponentParser.SerializeGeneralAttributes(xml, device, deviceName);
            yield return xml;

            // The translation pairs the physical device's name with the sub-device's hardware ID.
            var translation = As2ConfigParser.SerializeTranslation(deviceName, device.HardwareId, "COMPONENT");
            yield return translation;
        }
    }
}

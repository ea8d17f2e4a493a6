/*
 * Writes the Id, Name and LED attributes that device and alarm-component elements share, so
 * type-specific parsers only build their own element and translation around it. Both overloads
 * take Id from the model's HardwareId, shorten the name to the configured maximum supported string
 * length, and write LED as false.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Parser.As2Config
{
    using System.Xml;
    using System.Xml.Linq;
    using Contracts;
    using Contracts.Models;
    using Core.Contracts;
    using Core.Contracts.Components;
    using Core.Contracts.Device;
    using Extensions;
    using Interfaces.Parser.As2Config;
    using Sollemex.Modules.AlarmSystem.Properties;

    public class GeneralComponentParser : IGeneralComponentParser
    {
        private readonly IChannelService channelService;

        public GeneralComponentParser(IChannelService channelService)
        {
            this.channelService = channelService;
        }

        // area specific components
        public void SerializeGeneralAttributes(XElement node, IAlarmSystemSubDeviceModel device, string deviceName)
        {
            node.SetAttributeValue("Id", device.HardwareId);
            // The name comes from the caller's deviceName argument, not from the device model. The
            // component overload uses EntityName instead.
            node.SetAttributeValue("Name", deviceName.Truncate(Settings.Default.MaxMcuSupportedStringLength));
            // XmlConvert writes the XML boolean form "false", not the "False" that bool.ToString
            // gives.
            node.SetAttributeValue("LED", XmlConvert.ToString(false));
        }

        // serialize locic contacts/ ED/ decoders/ IO Modul input/ IO Modul output
        public void SerializeGeneralAttributes(XElement node, IAlarmComponentModel alarmComponent, IChannelModel channel)
        {
            node.SetAttributeValue("Id", alarmComponent.HardwareId);
            node.SetAttributeValue("Name", alarmComponent.EntityName.Truncate(Settings.Default.MaxMcuSupportedStringLength));
            node.SetAttributeValue("LED", XmlConvert.ToString(false));
        }
    }
}

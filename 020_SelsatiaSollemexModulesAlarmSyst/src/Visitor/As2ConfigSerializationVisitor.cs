/*
 * Feeds the alarm-system model to an As2 config parser during a visitor walk: only the sub-device
 * and its alarm components are serialized, while the physical-device and channel visits do
 * nothing. Anything without a hardware id is skipped. Each serialized element is passed to the
 * parser together with the channels and the security area looked up for it through the injected
 * services.
 */
using System.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces.Parser.As2Config;
using Selsatia.Sollemex.Universal.Types;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Visitor
{
    public class As2ConfigSerializationVisitor : IVisitor
    {
        private readonly IAs2ConfigParser parser;
        private readonly IChannelService channelService;
        private readonly IAlarmComponentService alarmComponentService;
        private readonly IZoneService zoneService;
        private readonly IRepositoryFactory repositoryFactory;

        public As2ConfigSerializationVisitor(IAs2ConfigParser parser, IChannelService channelService, IAlarmComponentService alarmComponentService, IZoneService zoneService, IRepositoryFactory repositoryFactory)
        {
            this.parser = parser;
            this.channelService = channelService;
            this.alarmComponentService = alarmComponentService;
            this.zoneService = zoneService;
            this.repositoryFactory = repositoryFactory;
        }

        public void Visit(IPhysicalDeviceModel device)
        {
        }

        public void Visit(IAlarmSystemSubDeviceModel subDevice)
        {
            // A sub-device with a null or empty HardwareId produces no parser calls at all, so
            // none of its control unit, global settings or events are written.
            if (!string.IsNullOrEmpty(subDevice.HardwareId))
            {
                // Only channels whose TypeUrn is the alarm input, output or control-unit URN reach
                // the control-unit serialization; the sub-device's other channels are dropped
                // here.
                var controlUnitChannels = channelService.GetChannels(subDevice).Where(IsControlUnitsChannel).ToList();

                parser.SerializeControlUnit(subDevice, controlUnitChannels);
                parser.SerializeGlobalSettings(subDevice);
                parser.SerializeEvents(subDevice);
            }
        }

        public void Visit(IAlarmSystemSubDeviceModel subDevice, IAlarmComponentModel alarmComponent)
        {
            if (!string.IsNullOrEmpty(alarmComponent.HardwareId))
            {
                // Single throws unless exactly one zone associated with the component's location
                // has the SecurityArea subtype, so every serialized component must sit in exactly
                // one security area.
                var securityArea = zoneService.GetAssociatedZonesByItsLocation<ISecurityAreaModel>(alarmComponent)
                    .Single(zone => zone.SubType == TypedElementSubTypeEnum.SecurityArea);

                var channels = alarmComponentService.GetChannels(alarmComponent);

                parser.SerializeComponent(subDevice, alarmComponent, channels, securityArea);
            }
        }

        public void Visit(IChannelModel channel)
        {
        }

        private bool IsControlUnitsChannel(IChannelModel channelModel)
        {
            return channelModel.TypeUrn == "de.selsatia.schema.channels.Alarm.Input"        ||
                   channelModel.TypeUrn == "de.selsatia.schema.channels.Alarm.Output"       ||
                   channelModel.TypeUrn == "de.selsatia.schema.channels.Alarm.ControlUnit";
        }
    }
}

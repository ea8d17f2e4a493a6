/*
 * Drives one visitor across an alarm physical device in a fixed order: the device, its single
 * alarm sub-device, the sub-device's channels, and then each alarm component, followed straight
 * away by that component's channels. Visitors that build results therefore see each owner before
 * its channels.
 */
using System.Linq;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
using Selsatia.Sollemex.Universal.Extensions;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Visitor
{
    public class PhysicalDeviceAcceptable
    {
        private readonly IPhysicalDeviceModel physicalDevice;
        private readonly IDevicesCollectionProvider allDevicesCollectionProvider;
        private readonly IAlarmComponentService alarmComponentService;
        private readonly IChannelService channelService;

        public PhysicalDeviceAcceptable(IPhysicalDeviceModel physicalDevice, IDevicesCollectionProvider allDevicesCollectionProvider, IAlarmComponentService alarmComponentService, IChannelService channelService)
        {
            this.physicalDevice = physicalDevice;
            this.allDevicesCollectionProvider = allDevicesCollectionProvider;
            this.alarmComponentService = alarmComponentService;
            this.channelService = channelService;
        }

        public void Accept(IVisitor visitor)
        {
            // Single requires the physical device to have exactly one alarm sub-device; none or
            // several throw before any visit happens.
            var subDevice = allDevicesCollectionProvider.GetSubDevices<IAlarmSystemSubDeviceModel>(physicalDevice).Single();

            visitor.Visit(physicalDevice);
            visitor.Visit(subDevice);

            channelService.GetChannels(subDevice).ForEach(visitor.Visit);

            // ToList materializes the component sequence once before the visits start.
            alarmComponentService.GetComponents(subDevice).ToList().ForEach(component =>
            {
                visitor.Visit(subDevice, component);
                alarmComponentService.GetChannels(component).ForEach(visitor.Visit);
            });
        }
    }
}

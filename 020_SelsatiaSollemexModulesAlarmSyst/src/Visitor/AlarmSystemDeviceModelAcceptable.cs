/*
 * Lets a visitor walk an alarm system subdevice: the visitor sees the subdevice first, then each
 * channel the channel service returns for it.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Types;

// ReSharper disable once CheckNamespace
namespace Selsatia.Sollemex.Modules.AlarmSystem.Visitor
{
    public class AlarmSystemDeviceModelAcceptable
    {
        private readonly IAlarmSystemDeviceModel subDevice;
        private readonly IChannelService channelService;

        public AlarmSystemDeviceModelAcceptable(IAlarmSystemDeviceModel subDevice, IChannelService channelService)
        {
            this.subDevice = subDevice;
            this.channelService = channelService;
        }

        public void Accept(IVisitor visitor)
        {
            visitor.Visit(subDevice);
            // The channel service takes an IServiceObject, so the subdevice is cast; the cast
            // throws if the runtime object does not implement it.
            var channels = channelService.GetChannels((IServiceObject)subDevice);
            channels.ForEach(visitor.Visit);
        }
    }
}

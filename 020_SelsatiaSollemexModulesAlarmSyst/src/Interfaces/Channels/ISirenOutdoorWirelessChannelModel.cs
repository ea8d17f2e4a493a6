/*
 * Settings contract for a wireless outdoor siren channel, adding only whether it is attached to a
 * power supply.
 */
using Selsatia.Sollemex.Core.Contracts;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces.Channels
{
    public interface ISirenOutdoorWirelessChannelModel : IChannelModel
    {
        bool AttachedToPowerSupply { get; set; }
    }
}

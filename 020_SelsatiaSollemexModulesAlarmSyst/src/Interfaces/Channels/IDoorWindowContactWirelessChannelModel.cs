/*
 * Declares the settings contract for a wireless door/window contact channel, combining chime,
 * magnetic-contact and stay-armed flags.
 */
using Selsatia.Sollemex.Core.Contracts;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces.Channels
{
    public interface IDoorWindowContactWirelessChannelModel : IChannelModel, IChimedEntryDoor, IMagneticContact, IStayArmedAware
    {
        bool EnableInternal { get; set; }

        bool EnableExternal { get; set; }
    }
}

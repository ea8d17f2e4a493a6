/*
 * Settings contract for a wireless keypad channel: the door module mode it uses and whether it is
 * attached to a power supply.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Provider.Types;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces.Channels
{
    public interface IKeypadWirelessChannelModel : IChannelModel
    {
        DoorModuleModeType DoorModuleMode { get; set; }

        bool AttachedToPowerSupply { get; set; }
    }
}

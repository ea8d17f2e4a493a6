/*
 * Describes a wireless keypad channel with parameter sets, a door module mode, a power-supply
 * flag, and three string properties for door-locked, door-opened and key-switch tamper states.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Types;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models
{
    public interface IKeypadWirelessChannelModel : IChannelModel, IParameterSetsHostModel
    {
        DoorModuleModeType DoorModuleMode { get; set; }
        bool AttachedToPowerSupply { get; set; }
        string DoorLocked { get; set; }
        string DoorOpened { get; set; }
        string KeySwitchTamper { get; set; }
    }
}

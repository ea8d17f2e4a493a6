/*
 * Models a wireless keypad channel on top of AlarmComponentChannelModel. The id, channel
 * information and parameter-set factory go straight to the base constructor. The door-module,
 * power-supply, door-state and key-switch values are all read and written through the base Get and
 * Set helpers, with no fields of their own.
 */
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.SlotDefinitions;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Types;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;
using System;
using Selsatia.Sollemex.Core.Contracts.Parameter;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Model.Channels
{
    public class KeypadWirelessChannelModel : AlarmComponentChannelModel, IKeypadWirelessChannelModel
    {
        public KeypadWirelessChannelModel(IIdObject id, IChannelInformation channelInformation, Func<IParameterSetsModel> parameterSetsCreator) : base(id, channelInformation, parameterSetsCreator)
        {
            // Defaults are assigned through the setters, so they take the same base Set path as
            // any later change; a new keypad starts with no door module mode and counted as
            // powered.
            DoorModuleMode = DoorModuleModeType.None;
            AttachedToPowerSupply = true;
        }

        public DoorModuleModeType DoorModuleMode
        {
            get => Get<DoorModuleModeType>();
            set => Set<DoorModuleModeType>(value);
        }

        public bool AttachedToPowerSupply
        {
            get => Get<bool>();
            set => Set<bool>(value);
        }

        public string DoorLocked
        {
            get => Get<string>();
            set => Set<string>(value);
        }

        public string DoorOpened
        {
            get => Get<string>();
            set => Set<string>(value);
        }

        public string KeySwitchTamper
        {
            get => Get<string>();
            set => Set<string>(value);
        }
    }
}

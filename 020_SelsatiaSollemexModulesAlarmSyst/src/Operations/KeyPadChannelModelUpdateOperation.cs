/*
 * Derives a keypad's three channel ids from its component hardware id and stores them on the
 * component's property-store channel. This happens only when that channel is a wireless keypad
 * channel; any other channel type is left unchanged.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Operations
{
    public class KeyPadChannelModelUpdateOperation : IKeyPadChannelModelUpdateOperation
    {
        private readonly IAlarmComponentService componentService;

        public KeyPadChannelModelUpdateOperation(IAlarmComponentService componentService)
        {
            this.componentService = componentService;
        }

        /// <summary>
        /// Each derived id is one of these prefixes followed by the hardware id with its first two
        /// characters removed.
        /// </summary>
        private readonly string prefixDoorLockedDataPoint = "131";
        private readonly string prefixDoorOpenedDataPoint = "132";
        private readonly string prefixKeySwitchTamperDataPoint = "133";

        public void UpdateComponentId(IRepository repository, IAlarmComponentModel componentModel)
        {
            if (GetConfigurationChannel(componentModel) is IKeypadWirelessChannelModel channelModel)
            {
                channelModel.DoorLocked = GetChannelComponentId(this.prefixDoorLockedDataPoint, componentModel.HardwareId);
                channelModel.DoorOpened = GetChannelComponentId(this.prefixDoorOpenedDataPoint, componentModel.HardwareId);
                channelModel.KeySwitchTamper = GetChannelComponentId(this.prefixKeySwitchTamperDataPoint, componentModel.HardwareId);
                repository.Update(channelModel);
            }
        }

        private string GetChannelComponentId(string prefix, string componentHardwareId)
        {
            // For hardware id "AB1234" and prefix "131" this gives "1311234". A null id, or one of
            // two characters or fewer, gives an empty string, which clears the channel value.
            return componentHardwareId?.Length > 2 ? prefix + componentHardwareId.Substring(2) : string.Empty;
        }

        private IChannelModel GetConfigurationChannel(IAlarmComponentModel componentModel)
        {
            return this.componentService.GetComponentPropertyStoreChannel(componentModel);
        }
    }
}

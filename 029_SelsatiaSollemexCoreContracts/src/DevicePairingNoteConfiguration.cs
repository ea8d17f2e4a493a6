/*
 * Carries the texts and flags for a device pairing note dialog and derives from them whether the
 * dialog and its action center button are shown.
 */
namespace Selsatia.Sollemex.Core.Contracts
{
    public class DevicePairingNoteConfiguration
    {
        public string DialogTitle { get; set; }
        public bool ShowBackup { get; set; }
        public bool FirmwareUpdateNeeded => this.FirmwareUpgradeNeeded || this.FirmwareDowngradeNeeded;
        public bool ShowActionCenterButton => this.ShowBackup || this.FirmwareDowngradeNeeded;
        public bool FirmwareDowngradeNeeded { get; set; }
        public bool FirmwareUpgradeNeeded { get; set; }
        public string ProjectName { get; set; }
        /// <summary>
        /// Example: with only FirmwareUpgradeNeeded set, the dialog shows without the action center
        /// button; a downgrade alone shows both.
        /// </summary>
        public bool ShowDialog => this.ShowBackup || this.FirmwareUpdateNeeded;
        public string TemplateFirmwareVersion { get; set; }
        public string DeviceFirmwareVersion { get; set; }
        public string DeviceMacAddress { get; set; }
        public string DeviceName { get; set; }
        public bool ShowAlarmSystemFirmwareUpdateMessage { get; set; }
    }
}

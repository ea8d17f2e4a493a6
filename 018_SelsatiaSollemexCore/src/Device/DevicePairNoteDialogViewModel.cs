/*
 * View model for a dialog that presents pairing notes for a device, built from a pairing note
 * configuration. The constructor fills the backup and downgrade notes by replacing brace
 * placeholders in resource strings with project, device and firmware values. It then picks the
 * start button label from the upgrade, downgrade and backup flags. ShowAsync hands this instance
 * to the dialog service, and each command method calls Close with its own result value.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Discovery;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace Selsatia.Sollemex.Core.Device
{
    public class DevicePairNoteDialogViewModel : DialogViewModelBase<DevicePairNoteResult>, IDevicePairNoteDialogViewModel
    {
        /// <summary>
        /// string.Replace matches these placeholders literally and case-sensitively in the resource
        /// texts.
        /// </summary>
        private const string ProjectNameIdentifier = "{projectname}";
        private const string DeviceNameIdentifier = "{devicename}";
        private const string MacAddressIdentifier = "{macaddress}";
        private const string DeviceFirmwareIdentifier = "{currentfirmware}";
        private const string TemplateFirmwareIdentifier = "{newfirmware}";

        private readonly IDialogService dialogService;

        public DevicePairNoteDialogViewModel(
            DevicePairingNoteConfiguration devicePairingNoteConfiguration,
            IDialogService dialogService)
        {
            DevicePairingNoteConfiguration = devicePairingNoteConfiguration;
            this.dialogService = dialogService;
            ViewName = "DevicePairNoteDialog";
            DialogTitle = devicePairingNoteConfiguration.DialogTitle;
            // Without a project name the plain backup note is used. Otherwise every {projectname}
            // in the named variant is replaced, so project "Hall A" gives a note that contains
            // Hall A.
            BackupText = string.IsNullOrEmpty(devicePairingNoteConfiguration.ProjectName) ? Resources.Resources.CommissioningBackupNote : Resources.Resources.CommissioningBackupNoteWithProjectName.Replace(ProjectNameIdentifier, devicePairingNoteConfiguration.ProjectName);
            // All four placeholders are filled whether or not a downgrade is needed. A null value
            // removes its placeholder, because string.Replace treats a null replacement as empty.
            DowngradeText = Resources.Resources.CommissioningDowngradeNote
                .Replace(DeviceNameIdentifier, devicePairingNoteConfiguration.DeviceName)
                .Replace(MacAddressIdentifier, devicePairingNoteConfiguration.DeviceMacAddress)
                .Replace(DeviceFirmwareIdentifier, devicePairingNoteConfiguration.DeviceFirmwareVersion)
                .Replace(TemplateFirmwareIdentifier, devicePairingNoteConfiguration.TemplateFirmwareVersion);
            // This runs last so that DevicePairingNoteConfiguration is already assigned when
            // CreateButtonText reads its flags.
            CreateButtonText();
        }

        public string DialogTitle { get; }

        public string StartButtonText { get; set; }

        public string BackupText { get; }

        public string DowngradeText { get; }

        public string FirmwareUpdateAdviceForAs2 => Resources.Resources.FirmwareUpdateAdviceForAS2;

        public DevicePairingNoteConfiguration DevicePairingNoteConfiguration { get; }

        public ObservableCollection<IDiscoveredDeviceModel> AvailableDevices { get; private set; }

        public IDiscoveredDeviceModel SelectedDevice { get; set; }

        public void GoToActionCenterCommand()
        {
            Close(DevicePairNoteResult.GoToActionCenter);
        }

        public void GoToFirmwareSettingsCommand()
        {
            Close(DevicePairNoteResult.FirmwareSettings);
        }

        public void StartCommand()
        {
            Close(DevicePairNoteResult.Start);
        }

        public void CancelCommand()
        {
            Close(DevicePairNoteResult.Cancel);
        }

        /// <summary>
        /// Passes this instance to the dialog service, typed with the same DevicePairNoteResult
        /// values that the command methods pass to Close.
        /// </summary>
        public Task<DevicePairNoteResult> ShowAsync()
        {
            return dialogService.ShowDialogAsync<DevicePairNoteResult>(this);
        }

        /// <summary>
        /// Only five of the eight flag combinations set a label: upgrade only, downgrade only, each
        /// of those with backup, and backup alone. If upgrade and downgrade are both set, or no
        /// flag is set, StartButtonText keeps its default of null.
        /// </summary>
        private void CreateButtonText()
        {
            if (DevicePairingNoteConfiguration.FirmwareUpgradeNeeded && !DevicePairingNoteConfiguration.FirmwareDowngradeNeeded && !DevicePairingNoteConfiguration.ShowBackup)
            {
                StartButtonText = Resources.Resources.UpgradeAndStart;
            }
            else if (!DevicePairingNoteConfiguration.FirmwareUpgradeNeeded && DevicePairingNoteConfiguration.FirmwareDowngradeNeeded && !DevicePairingNoteConfiguration.ShowBackup)
            {
                StartButtonText = Resources.Resources.DowngradeAndStart;
            }
            else if (DevicePairingNoteConfiguration.FirmwareUpgradeNeeded && !DevicePairingNoteConfiguration.FirmwareDowngradeNeeded && DevicePairingNoteConfiguration.ShowBackup)
            {
                StartButtonText = Resources.Resources.UpgradeAndOverwrite;
            }
            else if (!DevicePairingNoteConfiguration.FirmwareUpgradeNeeded && DevicePairingNoteConfiguration.FirmwareDowngradeNeeded && DevicePairingNoteConfiguration.ShowBackup)
            {
                StartButtonText = Resources.Resources.DowngradeAndOverwrite;
            }
            else if (!DevicePairingNoteConfiguration.FirmwareUpgradeNeeded && !DevicePairingNoteConfiguration.FirmwareDowngradeNeeded && DevicePairingNoteConfiguration.ShowBackup)
            {
                StartButtonText = Resources.Resources.OverwriteAndStart;
            }
        }
    }
}

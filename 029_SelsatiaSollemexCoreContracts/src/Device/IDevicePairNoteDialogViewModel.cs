/*
 * Dialog view model for a pairing note: it lists available discovered devices, holds the selected
 * one, and exposes its go-to-action-center, start and cancel commands as plain methods.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;

using Selsatia.Sollemex.Core.Contracts.Discovery;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;

namespace Selsatia.Sollemex.Core.Contracts.Device
{
    public interface IDevicePairNoteDialogViewModel : IDialogViewModel<DevicePairNoteResult>
    {
        string BackupText { get; }

        DevicePairingNoteConfiguration DevicePairingNoteConfiguration { get; }

        ObservableCollection<IDiscoveredDeviceModel> AvailableDevices { get; }

        IDiscoveredDeviceModel SelectedDevice { get; set; }

        void GoToActionCenterCommand();

        void StartCommand();

        void CancelCommand();

        /// <summary>
        /// The new modifier hides any inherited ShowAsync with this signature, so a caller holding
        /// only the base dialog interface binds to that member instead.
        /// </summary>
        new Task<DevicePairNoteResult> ShowAsync();
    }
}

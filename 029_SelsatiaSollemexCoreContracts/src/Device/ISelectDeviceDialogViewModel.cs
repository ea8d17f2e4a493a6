/*
 * Dialog view model for picking one discovered device. It lists the available devices, tracks the
 * selected one and CanSelect, and offers close and select actions. ShowAsync returns a discovered
 * device asynchronously.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Selsatia.Sollemex.Core.Contracts.Discovery;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;

namespace Selsatia.Sollemex.Core.Contracts.Device
{
    public interface ISelectDeviceDialogViewModel : IDialogViewModel<IDiscoveredDeviceModel>
    {
        bool CanSelect { get; }
        ObservableCollection<IDiscoveredDeviceModel> AvailableDevices { get; }
        IDiscoveredDeviceModel SelectedDevice { get; set; }
        void CloseDialog();
        void SelectCommand();
        System.Threading.Tasks.Task<IDiscoveredDeviceModel> ShowAsync();
    }
}

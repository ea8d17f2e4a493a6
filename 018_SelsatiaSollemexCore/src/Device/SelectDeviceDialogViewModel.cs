/*
 * View model for a dialog in which the user picks one discovered device. The devices are copied
 * into an observable collection at construction. Setting SelectedDevice also updates CanSelect, so
 * CanSelect is true exactly when a device is chosen. ShowAsync hands the view model to the dialog
 * service and returns its task. SelectCommand closes with the chosen device, and CloseDialog
 * closes with null.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Discovery;
using Selsatia.Sollemex.Universal;

namespace Selsatia.Sollemex.Core.Device
{
    public class SelectDeviceDialogViewModel : DialogViewModelBase<IDiscoveredDeviceModel> , ISelectDeviceDialogViewModel
    {
        private readonly IDialogService dialogService;

        public SelectDeviceDialogViewModel(IEnumerable<IDiscoveredDeviceModel> availableDevices, IDialogService dialogService)
        {
            this.dialogService = dialogService;
            // A null device sequence makes the ObservableCollection constructor throw
            // ArgumentNullException.
            this.AvailableDevices = new ObservableCollection<IDiscoveredDeviceModel>(availableDevices);
            base.ViewName = "SelectDeviceDialog";
        }

        public bool CanSelect
        {
            get => base.Get<bool>("CanSelect");
            set => base.Set(value, "CanSelect");
        }

        public ObservableCollection<IDiscoveredDeviceModel> AvailableDevices { get; private set; }

        public IDiscoveredDeviceModel SelectedDevice
        {
            get => base.Get<IDiscoveredDeviceModel>("SelectedDevice");
            set
            {
                base.Set(value, "SelectedDevice");
                // Updated after the selection is stored, so clearing the selection turns CanSelect
                // off.
                CanSelect = value != null;
            }
        }

        public void CloseDialog()
        {
            base.Close(null);
        }

        public void SelectCommand()
        {
            // Does not check CanSelect, so with nothing selected it closes with null, just as
            // CloseDialog does.
            base.Close(SelectedDevice);
        }

        public Task<IDiscoveredDeviceModel> ShowAsync()
        {
            return dialogService.ShowDialogAsync(this);
        }
    }
}

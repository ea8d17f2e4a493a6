/*
 * Drives the dialog where a user picks a catalog package for one firmware update row. The
 * currently targeted package is preselected when it can be found. The offered list is limited to
 * newer versions unless the AllowFirmwareDowngrade toggle is on. Choosing writes the selection to
 * the row and closes the dialog through the view controller.
 */
using System.Linq;
using System.Windows.Input;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts;
using Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.Interfaces;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.FeatureToggles;
using Version = Selsatia.Sollemex.Universal.Version.Version;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.ViewModels
{
    public class ChooseFirmwareViewModel : IChooseFirmwareViewModel
    {
        private readonly ISelsatiaDeviceViewController selsatiaDeviceViewController;
        private readonly IDevicePackageCatalogListViewModel packageCatalogListViewModel;

        public ChooseFirmwareViewModel(ISelsatiaDeviceViewController selsatiaDeviceViewController,
            IDevicePackageCatalogListViewModel packageCatalogListViewModel, IFirmwareUpdateItemViewModel firmwareUpdateItemViewModel)
        {
            this.selsatiaDeviceViewController = selsatiaDeviceViewController;
            this.packageCatalogListViewModel = packageCatalogListViewModel;

            FirmwareUpdateItem = firmwareUpdateItemViewModel;

            // Preselection is skipped when there is no catalog or the row has no target package
            // yet, leaving SelectedFirmware null.
            if (packageCatalogListViewModel.CatalogItems != null)
            {
                if (firmwareUpdateItemViewModel.Model.TargetPackage != null)
                {
                    // SingleOrDefault gives null when no catalog item equals the target and throws
                    // when more than one does.
                    SelectedFirmware = packageCatalogListViewModel.CatalogItems.OfType<IDeviceCatalogItemViewModel>().SingleOrDefault(ci => ci.Model.Equals(firmwareUpdateItemViewModel.Model.TargetPackage));
                }
            }
        }


        public ICommand CancelCommand
        {
            get
            {
                return new RelayCommand(param => CloseView());
            }
        }

        public ICommand ChooseFirmwareCommand
        {
            get
            {
                // Each read builds a new command. It can execute only once a package is selected,
                // so ChooseFirmware never reads a null selection.
                return new RelayCommand(param => ChooseFirmware(), o => SelectedFirmware != null);
            }
        }

        public IDeviceCatalogItemViewModel SelectedFirmware { get; set; }

        public IFirmwareUpdateItemViewModel FirmwareUpdateItem { get; private set; }

        public System.Collections.Generic.IEnumerable<IDeviceCatalogItemViewModel> DevicePackages
        {
            get
            {
                var allDevicePackages = packageCatalogListViewModel.CatalogItems.OfType<IDeviceCatalogItemViewModel>();
                if (!FeatureToggle.Instance["AllowFirmwareDowngrade"])
                {
                    // Without the toggle, only packages whose version compares strictly greater
                    // than the row's current firmware are offered. A package with the same version
                    // as the device is therefore left out.
                    return allDevicePackages.Where(item => new Version(item.Model.FirmwareVersion.ToString()) > new Version(FirmwareUpdateItem.Model.FirmwareVersion.ToString()));
                }

                return allDevicePackages;
            }
        }


        private void CloseView()
        {
            selsatiaDeviceViewController.CloseChooseFirmware();
        }

        private void ChooseFirmware()
        {
            // The model is written to the row before closing, so the row already holds the choice
            // when the dialog disappears.
            FirmwareUpdateItem.SelectedCatalogItem = SelectedFirmware.Model;
            CloseView();
        }
    }
}

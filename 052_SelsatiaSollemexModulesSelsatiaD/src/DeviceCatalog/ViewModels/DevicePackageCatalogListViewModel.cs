/*
 * Exposes the catalog items of an injected IDevicePackageViewModelCollection to a view through
 * CatalogItems, without copying or filtering them. Each read returns that collection's Items, so
 * any lazy creation and sorting happen inside the injected collection.
 */
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Prism.Mvvm;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Core.Contracts.Device;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.DeviceCatalog.ViewModels
{
    public class DevicePackageCatalogListViewModel : BindableBase, IDevicePackageCatalogListViewModel
    {
        readonly IDevicePackageViewModelCollection devicePackageViewModelCollection;

        public DevicePackageCatalogListViewModel(
            IDevicePackageViewModelCollection devicePackageViewModelCollection)
        {
            this.devicePackageViewModelCollection = devicePackageViewModelCollection;
        }

        public SelsatiaObservableCollection<IDeviceCatalogItemViewModel> CatalogItems
        {
            get
            {
                return this.devicePackageViewModelCollection.Items;
            }
        }
    }
}

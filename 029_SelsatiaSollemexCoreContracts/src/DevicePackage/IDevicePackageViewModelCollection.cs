/*
 * Observable list of device catalog item view models, with lookup of the view model for a given
 * package device model.
 */
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Universal.Collections;

namespace Selsatia.Sollemex.Core.Contracts.DevicePackage
{
    public interface IDevicePackageViewModelCollection
    {
        SelsatiaObservableCollection<IDeviceCatalogItemViewModel> Items { get; }
        IDeviceCatalogItemViewModel this[IPackageDeviceModel targetCatalogItem] { get; }
    }
}

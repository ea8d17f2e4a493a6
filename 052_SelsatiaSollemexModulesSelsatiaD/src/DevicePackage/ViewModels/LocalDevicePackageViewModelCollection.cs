using System;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.DevicePackage.Interfaces;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.DevicePackage.ViewModels
{
    /// <summary>
    /// This is the view model for a <see cref="Selsatia.Sollemex.Core.Contracts.DevicePackage.ILocalDevicePackageCollection"/>.
    /// The view models wrap a <see cref="Selsatia.Sollemex.Core.Contracts.DevicePackage.ILocalDevicePackageCollection"/> in a observable collection with view models.
    /// </summary>
    public class LocalDevicePackageViewModelCollection : DevicePackageViewModelCollection<ILocalDevicePackageCollection>, ILocalDevicePackageViewModelCollection
    {
        /// <summary>
        /// Fixes the generic base to ILocalDevicePackageCollection, so this list can be resolved
        /// through its own interface.
        /// </summary>
        public LocalDevicePackageViewModelCollection(Func<IPackageDeviceModel, IDeviceCatalogItemViewModel> deviceCatalogItemListViewModelCreator, ILocalDevicePackageCollection devicePackageCollection)
            : base(deviceCatalogItemListViewModelCreator, devicePackageCollection)
        {
        }
    }
}

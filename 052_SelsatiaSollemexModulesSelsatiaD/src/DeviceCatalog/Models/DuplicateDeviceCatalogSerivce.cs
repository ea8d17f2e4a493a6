/*
 * Tells whether another catalog item already offers the same device type and short firmware
 * version as a given package. The catalog list view model is lazy, so the list is resolved on the
 * first IsDuplicate call.
 */
namespace Selsatia.Sollemex.Modules.SelsatiaDevice.DeviceCatalog.Models
{
    using System;
    using System.Linq;

    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts;
    using Selsatia.Sollemex.Modules.SelsatiaDevice.DeviceCatalog.ViewModels;

    public class DuplicateDeviceCatalogSerivce : IDuplicateDeviceCatalogSerivce
    {
        #region Fields

        private readonly Lazy<IDevicePackageCatalogListViewModel> catalogListViewModel;

        #endregion

        #region Constructors and Destructors

        public DuplicateDeviceCatalogSerivce(Lazy<IDevicePackageCatalogListViewModel> catalogListViewModel)
        {
            this.catalogListViewModel = catalogListViewModel;
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Considers only DeviceCatalogItemViewModel entries and skips the one whose model equals
        /// the package's own model, so a package never counts as its own duplicate. Both models are
        /// cast to DeviceCatalogItemModel to compare FirmwareVersionShort. For example, an existing
        /// item of type T with short firmware 1.2 makes a package of type T and 1.2 a duplicate,
        /// while 1.3 does not.
        /// </summary>
        public bool IsDuplicate(IDeviceCatalogItemViewModel package)
        {
            var resultWithoutips = from foo in
                                       catalogListViewModel.Value.CatalogItems.Where(
                                           foo => foo is DeviceCatalogItemViewModel)
                                       .Cast<DeviceCatalogItemViewModel>()
                                   where !foo.Model.Equals(package.Model)
                                   select foo;

            return resultWithoutips.Any(
                foo =>
                (((DeviceCatalogItemModel)package.Model).FirmwareVersionShort
                  == ((DeviceCatalogItemModel)foo.Model).FirmwareVersionShort) &&
                 (package.Model.Type == foo.Model.Type));
        }

        #endregion
    }
}

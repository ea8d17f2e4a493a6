namespace Selsatia.Sollemex.Modules.SelsatiaDevice.DeviceCatalog.Interfaces
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using Selsatia.Sollemex.Core.Interfaces;

    /// <summary>
    /// Catalog of device packages shown in a view; CatalogItems is observable so the view follows
    /// additions and deletions.
    /// </summary>
    public interface IDevicePackageCatalogListViewModel : INotifyPropertyChanged
    {
        System.Collections.ObjectModel.ObservableCollection<IDeviceCatalogItemViewModel> CatalogItems { get; }

        /// <summary>
        /// Loads device packages (gdspkg) to the catalog list of the view.
        /// </summary>
        /// <param name="filepaths">An enumeration of filepaths to the device packages.</param>
        void LoadDevicePackages(IEnumerable<string> filepaths);

        void DeleteDevice(IDeviceCatalogItemViewModel item);
    }
}

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts
{
    using System.ComponentModel;
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Universal.Collections;

    /// <summary>
    /// The device packages of the catalog list, as view models.
    /// </summary>
    public interface IDevicePackageCatalogListViewModel : INotifyPropertyChanged
    {
        SelsatiaObservableCollection<IDeviceCatalogItemViewModel> CatalogItems { get; }
    }
}

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts
{
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Universal.Collections;

    /// <summary>
    /// The catalog items of the device library: device packages grouped by system, and the functions.
    /// </summary>
    public interface IDeviceCatalogViewModelCollection
    {
        IObservableCollection<ICatalogItemViewModel> CatalogItems { get; }

        IObservableCollection<ICatalogItemViewModel> FunctionCatalogItems { get; }
    }
}

namespace Selsatia.Sollemex.Modules.SyriTro.ViewModels
{
    using System;

    using Selsatia.Sollemex.Core.Contracts.Buildings;
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Universal.Collections;

    /// <summary>
    /// Represents the view model of the view that contains all device and functions catalog items.
    /// </summary>
    public interface ISyriTroLibraryTabViewModel : IDeviceLibraryBaseViewModel, IDisposable
    {
        /// <summary>
        /// Gets a value indicating whether the library contains any function catalog items.
        /// </summary>
        bool HasFunctionCatalogItems { get; }

        /// <summary>
        /// Gets the collection of functions catalog items.
        /// </summary>
        IObservableCollection<ICatalogItemViewModel> FunctionCatalogItems { get; }

        /// <summary>
        /// Gets the collection of device catalog items.
        /// </summary>
        IObservableCollection<ICatalogItemViewModel> DeviceCatalogItems { get; }
    }
}

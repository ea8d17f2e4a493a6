using System.Windows.Input;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Universal.Collections;

namespace Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps.ComponentsAndConsumer
{
    /// <summary>
    /// Exposes the catalog for this step, with grouping, sorting and a filter that hides some
    /// central devices; the commands are forwarded from the lazily built library view model.
    /// </summary>
    public interface IAssistantComponentAndConsumerLibraryViewModelAdapter
    {
        IAssistantComponentAndConsumerLibraryViewModel DeviceItemsViewModel { get; }
        ICommand CreateDeviceWithEnterOrDoubleClickCommand { get; }
        ICommand AddGhostCommand { get; }
        ICommand RemoveGhostCommand { get; }
        IObservableCollection<ICatalogItemViewModel> FunctionCatalogItems { get; }
        IObservableCollection<ICatalogItemViewModel> DeviceCatalogItems { get; }
    }
}

namespace Selsatia.Sollemex.Modules.KnxDevices.Assistant.Steps.CentralDevice;

using System.Windows.Input;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Modules.KnxDevices.Interfaces;
using Selsatia.Sollemex.Universal.Collections;

/// <summary>
/// Defines the assistant central-devices library's view model.
/// </summary>
public interface IAssistantCentralDevicesLibraryViewModel
{
    /// <summary>
    /// Gets the catalog items.
    /// </summary>
    /// <value>
    /// The catalog items.
    /// </value>
    IObservableCollection<ICatalogItemViewModel> CatalogItems { get; }

    /// <summary>
    /// Gets the device library.
    /// </summary>
    /// <value>
    /// The device library.
    /// </value>
    IKnxLibraryViewModel DeviceItemsViewModel { get; }

    /// <summary>
    /// Gets the command overriding the behavior if the enter key or
    /// double-click mouse action is executed.
    /// </summary>
    /// <value>
    /// The command handling the enter key and double-click mouse action execution.
    /// </value>
    ICommand CreateDeviceWithEnterOrDoubleClickCommand { get; }

    /// <summary>
    /// Gets the command invoked to add a ghost.
    /// </summary>
    /// <value>
    /// The add ghost command.
    /// </value>
    ICommand AddGhostCommand { get; }

    /// <summary>
    /// Gets the command invoked to remove a ghost.
    /// </summary>
    /// <value>
    /// The remove ghost command.
    /// </value>
    ICommand RemoveGhostCommand { get; }
}

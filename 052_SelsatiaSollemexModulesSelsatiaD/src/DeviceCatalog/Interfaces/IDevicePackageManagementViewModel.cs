namespace Selsatia.Sollemex.Modules.SelsatiaDevice.DeviceCatalog.Interfaces
{
  using Selsatia.Sollemex.Core.Contracts.Device;
  using Selsatia.Sollemex.Core.Contracts.DevicePackage;
  using Selsatia.Sollemex.Modules.SelsatiaDevice.DevicePackage.Interfaces;
  using Selsatia.Sollemex.Universal;

  using Prism.Interactivity.InteractionRequest;

  /// <summary>
  /// Contract to determine a device package management view model.
  /// </summary>
  public interface IDevicePackageManagementViewModel
  {
    /// <summary>
    /// Gets or sets the currently selected device package.
    /// </summary>
    /// <value>
    /// The currently selected device package.
    /// </value>
    IDeviceCatalogItemViewModel SelectedDevicePackage { get; set; }

    /// <summary>
    /// Gets the local device package view model collection.
    /// </summary>
    /// <value>
    /// The local device package view model collection.
    /// </value>
    ILocalDevicePackageViewModelCollection LocalDevicePackageViewModelCollection { get; }

    /// <summary>
    /// Gets the command to add a device package.
    /// </summary>
    /// <value>
    /// The command to add a device package.
    /// </value>
    RelayCommand AddDevicePackage { get; }

    /// <summary>
    /// Gets the command to delete the selected device package.
    /// </summary>
    /// <value>
    /// The command to delete the selected device package.
    /// </value>
    RelayCommand DeleteDevicePackage { get; }

    /// <summary>
    /// Gets the device package confirmation message box..
    /// </summary>
    /// <value>
    /// The device package confirmation message box
    /// </value>
    InteractionRequest<Confirmation> DeletePackageConfirmationRequest { get; }
  }
}

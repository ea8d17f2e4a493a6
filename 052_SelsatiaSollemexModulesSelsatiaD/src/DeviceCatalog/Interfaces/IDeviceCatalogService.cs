namespace Selsatia.Sollemex.Modules.SelsatiaDevice.DeviceCatalog.Interfaces
{
  using System.Collections.Generic;
  using Selsatia.Sollemex.Core.Contracts.Discovery;
  using Selsatia.Sollemex.Core.Contracts.Package;
  using Selsatia.Sollemex.Universal.Collections;

  /// <summary>Provides methodes for loading and registering device packages</summary>
  public interface IDeviceCatalogService
  {
    /// <summary>Device configuration models</summary>
    IObservableCollection<IPackageDeviceModel> Items { get; }

    /// <summary>Attempts to load the devices specified from the given file path(s).</summary>
    /// <param name="filepaths">The paths to the files containing the device configurations.</param>
    void LoadDevicePackages(IEnumerable<string> filepaths);

    /// <summary>Tries to load the device package and return it - if there is any error only a notification should be sent</summary>
    /// <param name="filename">Filename of package</param>
    /// <param name="ignoreExistsException">Flag to ignore the duplicate exception, false per default</param>
    /// <returns>Device catalog item, else <c>null</c> if loading fails.</returns>
    IPackageDeviceModel LoadDevicePackage(string filename, bool ignoreExistsException = false);

    /// <summary>Delete a device catalog item permanent</summary>
    /// <param name="model">The device catalog item to delete.</param>
    void Delete(IPackageDeviceModel model);

    /// <summary>Loads the device package.</summary>
    /// <param name="discoveredDevice">The discovered device.</param>
    /// <returns>Device catalog item, else <c>null</c> if loading fails.</returns>
    IPackageDeviceModel LoadDevicePackage(IDiscoveredDeviceModel discoveredDevice);
  }
}

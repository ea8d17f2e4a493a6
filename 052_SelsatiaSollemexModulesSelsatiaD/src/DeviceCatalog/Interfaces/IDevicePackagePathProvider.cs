namespace Selsatia.Sollemex.Modules.SelsatiaDevice.DeviceCatalog.Interfaces
{
  /// <summary>Determine a device package path provider.</summary>
  public interface IDevicePackagePathProvider
  {
    /// <summary>
    /// Gets the device package path.
    /// </summary>
    /// <value>
    /// The device package path.
    /// </value>
    string DevicePackagePath { get; }
  }
}

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.Interfaces
{
  using System.Threading.Tasks;
  using Selsatia.Sollemex.Core.Contracts.Device;
  using Selsatia.Sollemex.Core.Contracts.Discovery;

  using Selsatia.Sollemex.Core.Contracts.Package;
  using Selsatia.Sollemex.Universal.Interfaces.Progress;

  /// <summary>
  /// Contract for firmware upload via gips
  /// </summary>
  public interface IFirmwareUploadService
  {
    /// <summary>
    /// Uploads the specified package to the device.
    /// </summary>
    /// <param name="catalogItem">The device package containing the firmware files.</param>
    /// <param name="deviceId">The id of the device which is updated.</param>
    /// <param name="discoveredDeviceModel">The discovered device model.</param>
    /// <param name="progress">The progress.</param>
    /// <returns>Awaitable task</returns>
    Task UploadAsync(
      IPackageDeviceModel catalogItem, 
      string deviceId, 
      IDiscoveredDeviceModel discoveredDeviceModel, 
      IProgress progress);
  }
}

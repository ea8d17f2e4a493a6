namespace Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.Interfaces
{
  using System;
  using System.Threading.Tasks;

  using Selsatia.Sollemex.Core.Contracts.Device;
  using Selsatia.Sollemex.Core.Contracts.GdsApi;
  using Selsatia.Sollemex.Core.Contracts.Projects;

  /// <summary>Interface for a service to import existing device item model.</summary>
  public interface IProjectDeviceService
  {
    /// <summary>
    /// Imports a project from a device.
    /// </summary>
    /// <param name="getProjectFromConnection">Gets the project from connection.</param>
    /// <param name="model">The device catalog item.</param>
    /// <param name="getActiveProject">Gets a value whether to get active project.</param>
    /// <param name="deviceId">The device identifier.</param>
    /// <returns>Project import result as eventual result</returns>
    Task<IProjectImportResult> ImportProject(
      Func<IStatefulDeviceConnection, IImportedProject> getProjectFromConnection,
      IFirmwareUpdateItemModel model,
      bool getActiveProject = false,
      string deviceId = null);

    /// <summary>
    /// Imports a project from a device.
    /// </summary>
    /// <param name="getProjectFromConnection">Gets the project from connection.</param>
    /// <param name="getActiveProject">Gets a value whether to get active project.</param>
    /// <param name="deviceId">The device identifier.</param>
    /// <returns>Project import result as eventual result</returns>
    Task<IProjectImportResult> ImportProject(
      Func<IStatefulDeviceConnection, IImportedProject> getProjectFromConnection,
      bool getActiveProject = false,
      string deviceId = null);
  }
}

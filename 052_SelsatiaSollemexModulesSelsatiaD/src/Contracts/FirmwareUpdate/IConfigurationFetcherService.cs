using System.Threading;
using System.Threading.Tasks;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.GdsApi;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.FirmwareUpdate
{
    /// <summary>
    /// Reads the configuration a device collected from its bus (import from bus) and creates a
    /// project from it; starts and stops the device's bus scan and reports its progress.
    /// </summary>
    public interface IConfigurationFetcherService
    {
        /// <summary>
        /// Fetches the device's configuration and creates a new project from it.
        /// </summary>
        Task<IConfigurationToProjectResult> CreateNewProject(IDeviceInfo deviceInfo, IStatefulDeviceConnection connection, CancellationToken cancellationToken, string fileName = null);

        /// <summary>
        /// Tells whether the device holds a configuration, its file name and time stamp.
        /// </summary>
        Task<IConfigurationDateResult> GetConfigurationDate(IStatefulDeviceConnection connection);

        Task StartBusScan(string deviceId);

        Task StopBusScan(string deviceId);

        /// <summary>
        /// The observer of the device's bus scan, or null when the device does not support it.
        /// </summary>
        Task<IConfigurationDatapointObserver> GetConfigurationStatus(IDeviceInfo deviceInfo);
    }
}

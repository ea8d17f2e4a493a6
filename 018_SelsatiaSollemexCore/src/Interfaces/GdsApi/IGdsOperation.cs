using System;
using Selsatia.Sollemex.Core.Contracts.Device;
using Task = System.Threading.Tasks.Task;

namespace Selsatia.Sollemex.Core.Interfaces.GdsApi
{
    /// <summary>
    /// Interface for GDS operations.
    /// </summary>
    public interface IGdsOperation : IDisposable
    {
        /// <summary>
        /// Connect to a physical device via GDS Api.
        /// </summary>
        /// <param name="deviceId">The physical device to which the a GDS connection should be established.</param>
        IGdsOperation Connect(string deviceId);

        /// <summary>
        /// Disconnects from the physical device.
        /// </summary>
        void Disconnect();

        /// <summary>
        /// Downloads the GDS configuration from physical device.
        /// </summary>
        /// <param name="device">The physical device to which the GDS configuration should be downloaded.</param>
        /// <returns></returns>
        void DownloadGdsConfiguration(IDeviceModel device);

        /// <summary>
        /// Gets the ip configuration.
        /// </summary>
        /// <returns></returns>
        IIpConfiguration GetIpConfiguration();

        /// <summary>
        /// Gets the time configuration.
        /// </summary>
        /// <returns></returns>
        ITimeConfiguration GetTimeConfiguration();

        /// <summary>
        /// Clears the application data.
        /// </summary>
        /// <returns></returns>
        void ClearAppData();

        /// <summary>
        /// Reboots the device.
        /// </summary>
        void Reboot();

        /// <summary>
        /// Factory Reset of device.
        /// </summary>
        void FactoryReset();

        /// <summary>
        /// Reads the system properties via GDS.
        /// </summary>
        /// <param name="deviceId">DeviceId to identify the device.</param>
        /// <returns></returns>
        GdsSystemProperties GetSystemProperties(string deviceId);
    }
}

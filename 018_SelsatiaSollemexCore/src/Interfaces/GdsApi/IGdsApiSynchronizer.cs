using System;
using Selsatia.Sollemex.Core.Contracts.Device;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Interfaces.GdsApi
{
    /// <summary>
    /// Wraps the different GDS API REST interfaces with suitable methods.
    /// </summary>
    public interface IGdsApiSynchronizer : IDisposable
    {
        #region Public Properties

        /// <summary>
        /// Gets a value indicating whether this instance is connected.
        /// </summary>
        /// <value><c>true</c> if this instance is connected; otherwise, <c>false</c>.</value>
        bool IsConnected { get; }

        /// <summary>
        /// Reloads this instance.
        /// </summary>
        void Reload();

        /// <summary>
        /// Reboots this instance.
        /// </summary>
        void Reboot();

        /// <summary>
        /// Factories the reset.
        /// </summary>
        void FactoryReset();

        /// <summary>
        /// Clears the app data.
        /// </summary>
        /// <param name="waitOneTimeFromSeconds">defines the waiting time for next call. As minimum parameter an waiting time in seceonds is expected.</param>
        /// <exception cref="System.ArgumentOutOfRangeException">waitOneTimeFromSeconds;waitOneTimeFromSeconds cannot be less then 20 seconds.</exception>
        void ClearAppData(double waitOneTimeFromSeconds = 20d);

        /// <summary>
        /// sets the device configuration.
        /// </summary>
        /// <param name="key">key to change</param>
        /// <param name="value">value which should be changed with the key</param>
        /// <param name="waitOneTimeFromSeconds">defines the waiting time for next call. As minimum parameter an waiting time in seceonds is expected.</param>
        /// <exception cref="System.ArgumentNullException">
        /// key;key value cannot be null.
        /// or
        /// value;value value cannot be null.
        /// </exception>
        /// <exception cref="System.ArgumentOutOfRangeException">waitOneTimeFromSeconds; waitOneTimeFromSeconds cannot be less then 20 seconds.</exception>
        void SetDeviceConfig(string key, string value, double waitOneTimeFromSeconds = 20d);

        /// <summary>
        /// Gets the device ip configuration.
        /// </summary>
        /// <returns></returns>
        IIpConfiguration GetDeviceIpConfig();

        /// <summary>
        /// Gets the time configuration.
        /// </summary>
        /// <returns></returns>
        ITimeConfiguration GetTimeConfiguration();

        /// <summary>
        /// sets the device configuration.
        /// </summary>
        /// <param name="deviceConfiguration">list of key value pairs to change</param>
        /// <param name="waitOneTimeFromSeconds">defines the waiting time for next call. As minimum parameter an waiting time in seceonds is expected.</param>
        /// <exception cref="System.ArgumentNullException">
        /// deviceConfiguration;deviceConfiguration cannot be null or empty.
        /// </exception>
        /// <exception cref="System.ArgumentOutOfRangeException">waitOneTimeFromSeconds; waitOneTimeFromSeconds cannot be less then 20 seconds.</exception>
        void SetDeviceConfig(IEnumerable<KeyValuePair<string, string>> deviceConfiguration, double waitOneTimeFromSeconds = 20d);

        /// <summary>
        /// Connects with the specific device.
        /// </summary>
        /// <param name="deviceId">The deviceId of the device in which the REST Api is to be connected.</param>
        void Connect(string deviceId);

        /// <summary>
        /// Connects with the with the specific uri and credentials.
        /// </summary>
        /// <param name="url">endpoint uri to connect to</param>
        /// <param name="credentials">identification for the endpoint</param>
        /// <exception cref="System.ArgumentNullException">url;url cannot be null or empty.</exception>
        /// <exception cref="System.ArgumentNullException">credentials;credentials cannot be null.</exception>
        void Connect(Uri url, System.Net.ICredentials credentials);

        /// <summary>
        /// Clears the project app data.
        /// </summary>
        /// <param name="waitOneTimeFromSeconds">defines the waiting time for next call. As minimum parameter an waiting time in seceonds is expected.</param>
        /// <exception cref="System.ArgumentOutOfRangeException">waitOneTimeFromSeconds; waitOneTimeFromSeconds cannot be less then 20 seconds.</exception>
        void ClearProjectData(double waitOneTimeFromSeconds = 20);
        #endregion
    }
}

using System;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Interfaces.Discovery.Device;

namespace Selsatia.Sollemex.Core.Interfaces.Discovery
{
    /// <summary>
    /// Responsible to manage the network discovery of KNX/IP devices.
    /// </summary>
    public interface IDeviceDiscoveryManager : IDisposable
    {
        #region Public Events

        /// <summary>
        /// Gets raised when a new device was discovered and has been verified.
        /// </summary>
        /// <value>The device discovered handled event.</value>
        event EventHandler<DeviceDiscoveryEventArgs> DeviceDiscoveredHandledEvent;

        /// <summary>
        /// Called when [on state event].
        /// </summary>
        event Action<IDiscoveredDeviceModel, bool> StateEvent;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets a value indicating whether this instance has been started.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance has been started; otherwise, <c>false</c>.
        /// </value>
        bool Started { get; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Starts this instance.
        /// </summary>
        void Start();

        /// <summary>
        /// Stops this instance.
        /// </summary>
        void Stop();

        #endregion
    }
}

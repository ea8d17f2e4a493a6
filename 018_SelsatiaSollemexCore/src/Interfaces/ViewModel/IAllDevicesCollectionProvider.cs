using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Universal.Interfaces;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Interfaces.ViewModel
{
    /// <summary>
    /// Provides access to all devices.
    /// </summary>
    public interface IAllDevicesCollectionProvider
    {
        #region Public Methods

        /// <summary>
        /// Gets all devices - physical and logical ones.
        /// </summary>
        /// <returns>All physical or logical devices.</returns>
        IServiceObjectReadOnlyCollection GetAllDevices();

        /// <summary>
        /// Gets all physical devices.
        /// </summary>
        /// <returns> All physical devices.</returns>
        IEnumerable<IDeviceModel> GetAllPhysicalDevices();

        /// <summary>
        /// Gets all logical devices.
        /// </summary>
        /// <returns>All logical devices.</returns>
        IEnumerable<IDeviceModel> GetAllLogicalDevices();

        #endregion
    }
}

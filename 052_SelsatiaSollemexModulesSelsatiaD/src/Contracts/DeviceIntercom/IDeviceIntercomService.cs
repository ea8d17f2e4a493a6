using System.Collections.Generic;
using System.Threading.Tasks;
using Selsatia.Sollemex.Core.Contracts.Device;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.DeviceIntercom
{
    /// <summary>
    /// Sets the project's intercom password on the devices that support the device intercom feature
    /// and keeps the project's trusted intercom state.
    /// </summary>
    public interface IDeviceIntercomService
    {
        /// <summary>
        /// Sends the intercom password to the given devices; one result per device.
        /// </summary>
        Task<IEnumerable<IDeviceOperationResult>> SetPassword(params IPhysicalDeviceModel[] trustyDevices);

        /// <summary>
        /// Marks the open project as trusted (or not) for intercom.
        /// </summary>
        void SetTrustedIntercom(bool state);
    }
}

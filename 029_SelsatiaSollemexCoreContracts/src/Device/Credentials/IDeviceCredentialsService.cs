using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Package;

namespace Selsatia.Sollemex.Core.Contracts.Device.Credentials
{
    /// <summary>
    /// Exposes methods for creating credentials on a per-device basis.
    /// </summary>
    public interface IDeviceCredentialsService
    {
        /// <summary>
        /// Checks whether or not the given credentials string is valid for the given device.
        /// </summary>
        /// <param name="device">The currently active device.</param>
        /// <param name="credentials">The credentials string from the installer notes.</param>
        /// <param name="errorMessage">Output the error message, if any. Is not null in the detection of invalidity of credentials.</param>
        bool IsCredentialsValid(IPhysicalDeviceModel device, string credentials, out string errorMessage);

        /// <summary>
        /// Instantiates a set of device credentials based on the type of the given device.
        /// </summary>
        /// <param name="device">The device to create the credentials for.</param>
        /// <returns>Returns the credentials object, if the device ist capable to do so. Returns null, if not.</returns>
        IDeviceCredentials CreateCredentials(IPhysicalDeviceModel device);

        /// <summary>
        /// Device type ids that apply to the given device, which may be several.
        /// </summary>
        IEnumerable<int> GetDeviceTypeIds(IPhysicalDeviceModel device);
    }
}

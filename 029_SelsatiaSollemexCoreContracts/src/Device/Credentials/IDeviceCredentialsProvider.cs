using Selsatia.Sollemex.Core.Contracts.Package;

namespace Selsatia.Sollemex.Core.Contracts.Device.Credentials
{
    /// <summary>
    /// Defines a factory for device credentials.
    /// </summary>
    /// <remarks>
    /// Each different implementation may yield a different instance of a device credentials type, which is defined by the provider.
    /// </remarks>
    /// <example>
    /// XxxCredentialsProvider -> IXxxDeviceCredentials
    /// MacPasswordAndTypeProvider -> IDeviceCredentialsWithMacAndType
    /// MacAndPasswordProvider -> IDeviceCredentialsWithMac
    /// </example>
    public interface IDeviceCredentialsProvider
    {
        /// <summary>
        /// Gets the version of this provider.
        /// </summary>
        int Version { get; }

        /// <summary>
        /// Implementors shall check the device-specific installer notes and get the fields regarding device credentials, if available.
        /// </summary>
        /// <param name="device">The device on which to work on.</param>
        /// <param name="result">
        /// Returns the instance of the device credentials on outness of this operation, or null, if the device is not capable of holding a set of device credentials.
        /// </param>
        /// <returns>Returns whether or not the operation was successful.</returns>
        bool TryGetCredentials(IPhysicalDeviceModel device, out IDeviceCredentials result);

        /// <summary>
        /// Implementors shall check the device-specific installer notes and parse and validate the fields regarding device credentials, if available.
        /// </summary>
        /// <param name="device">The device on which to work on.</param>
        /// <param name="credentials">The credentials string from the installer notes.</param>
        /// <param name="result">Returns a value that reflects the validity of the credentials.</param>
        /// <returns>Returns true is the credentials field is existing and is parsable, false otherwise.</returns>
        bool TryValidateCredentials(IPhysicalDeviceModel device, string credentials, out DeviceCredentialsResult result);
    }
}

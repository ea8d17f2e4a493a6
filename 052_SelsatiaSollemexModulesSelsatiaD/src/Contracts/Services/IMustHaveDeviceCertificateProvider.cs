using Selsatia.Sollemex.Core.Contracts.Device;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.Services
{
    /// <summary>
    /// Tells the device types that must carry a device certificate, and whether a device's one is valid.
    /// </summary>
    public interface IMustHaveDeviceCertificateProvider
    {
        /// <summary>
        /// Returns true for device types that must carry a certificate; then validCertificate tells whether it is valid.
        /// </summary>
        bool TryValidateCertificate(IPhysicalDeviceModel physicalDevice, out bool validCertificate);
    }
}

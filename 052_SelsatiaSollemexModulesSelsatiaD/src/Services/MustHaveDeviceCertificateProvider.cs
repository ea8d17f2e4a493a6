/*
 * Checks whether a physical device's type is on a fixed list that requires a certificate and, if
 * it is, whether its stored credentials can be obtained.
 */
using System.Linq;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Device.Credentials;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.Services;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Services
{
    internal class MustHaveDeviceCertificateProvider : IMustHaveDeviceCertificateProvider
    {
        private static readonly string[] MustHaveCertificateDevicetypes = {"GIOSRVKX03"};
        private readonly IDeviceCredentialsMacPasswordAndTypeProvider deviceCredentialsProvider;

        public MustHaveDeviceCertificateProvider(
            IDeviceCredentialsMacPasswordAndTypeProvider deviceCredentialsProvider)
        {
            this.deviceCredentialsProvider = deviceCredentialsProvider;
        }

        /// <summary>
        /// The return value says whether the check applied to this device type. The out value
        /// carries the verdict, and it is false when the check does not apply.
        /// </summary>
        public bool TryValidateCertificate(IPhysicalDeviceModel physicalDevice, out bool validCertificate)
        {
            // Uses an exact, case-sensitive match on Type, so a type that merely shares a prefix
            // is not included.
            if (MustHaveCertificateDevicetypes.Contains(physicalDevice.Type))
            {
                // Short-circuits, so the credentials provider is never called when the content is
                // blank. The credentials it produces are discarded, and only its success counts.
                validCertificate = !string.IsNullOrWhiteSpace(physicalDevice.DeviceCredentialsContent) &&
                                   deviceCredentialsProvider.TryGetCredentials(physicalDevice,
                                       out var deviceCredentials);
                return true;
            }

            validCertificate = false;
            return false;
        }
    }
}

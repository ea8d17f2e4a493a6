/*
 * Credentials holding a password beside the parse result, filled by both shown providers.
 */
using Selsatia.Sollemex.Core.Contracts.Device.Credentials;

namespace Selsatia.Sollemex.Core.Device.Credentials
{
    public class DeviceCredentialsPasswordOnly : DeviceCredentials, IDeviceCredentialsPasswordOnly
    {
        public string Password { get; set; }
    }
}

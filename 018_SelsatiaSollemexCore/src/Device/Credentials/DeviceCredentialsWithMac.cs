/*
 * Password credentials extended with a MAC address kept as a string.
 */
using Selsatia.Sollemex.Core.Contracts.Device.Credentials;

namespace Selsatia.Sollemex.Core.Device.Credentials
{
    public class DeviceCredentialsWithMac : DeviceCredentialsPasswordOnly, IDeviceCredentialsWithMac
    {
        public string MacAddress { get; set; }
    }
}

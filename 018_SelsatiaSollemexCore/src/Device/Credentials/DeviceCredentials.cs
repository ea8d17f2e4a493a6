/*
 * Base credentials object holding only the parse outcome, returned bare by providers that decline.
 */
using Selsatia.Sollemex.Core.Contracts.Device.Credentials;

namespace Selsatia.Sollemex.Core.Device.Credentials
{
    public class DeviceCredentials : IDeviceCredentials
    {
        public DeviceCredentialsResult Result { get; set; }
    }
}

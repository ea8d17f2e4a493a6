/*
 * Adapts the library DnsResolver to IDnsResolver by forwarding timed host name lookups and
 * disposal to the instance assigned to the DnsResolver property.
 */
using System.Net;
using Selsatia.Sollemex.Modules.SecureDeviceAccess.Interface;
using LibSdaClient;

namespace Selsatia.Sollemex.Modules.SecureDeviceAccess.Wrapper
{
    public class DnsResolverWrapper : IDnsResolver
    {
        public DnsResolver DnsResolver { get; set; }

        public IPAddress[] GetHostByNameSync(string hostName, uint timeout)
        {
            return DnsResolver.GetHostByNameSync(hostName, timeout);
        }

        public void Dispose()
        {
            DnsResolver.Dispose();
        }
    }
}

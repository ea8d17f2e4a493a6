/*
 * Read-only view of a network adapter: IPv4 address, name, index, multicast support.
 */
using System.Net;
using System.Net.NetworkInformation;

namespace Selsatia.Sollemex.Modules.UpnpDiscovery.Interfaces.NetworkAdapter
{
    public interface INetworkAdapter
    {
        IPAddress AddressV4 { get; }
        string Name { get; }
        bool SupportsMulticast { get; }
        int Index { get; }
    }
}

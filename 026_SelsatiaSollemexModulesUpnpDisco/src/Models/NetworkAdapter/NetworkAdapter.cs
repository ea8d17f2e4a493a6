using System.Net;
using Selsatia.Sollemex.Modules.UpnpDiscovery.Interfaces.NetworkAdapter;

namespace Selsatia.Sollemex.Modules.UpnpDiscovery.Models.NetworkAdapter
{
    /// <summary>
    /// One IPv4 address of a local interface.
    /// </summary>
    public class NetworkAdapter : INetworkAdapter
    {
        public NetworkAdapter(IPAddress addressV4, string name, bool supportsMulticast, int index)
        {
            this.AddressV4 = addressV4;
            this.Name = name;
            this.SupportsMulticast = supportsMulticast;
            this.Index = index;
        }

        public IPAddress AddressV4 { get; }

        public string Name { get; }

        public bool SupportsMulticast { get; }

        public int Index { get; }
    }
}

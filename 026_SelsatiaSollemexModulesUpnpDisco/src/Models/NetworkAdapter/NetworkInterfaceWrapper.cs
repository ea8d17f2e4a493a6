using System.Net.NetworkInformation;
using Selsatia.Sollemex.Modules.UpnpDiscovery.Interfaces.NetworkAdapter;

namespace Selsatia.Sollemex.Modules.UpnpDiscovery.Models.NetworkAdapter
{
    /// <summary>
    /// Hands on to the system's interface listing.
    /// </summary>
    public class NetworkInterfaceWrapper : INetworkInterface
    {
        public NetworkInterface[] GetAllNetworkInterfaces()
        {
            return NetworkInterface.GetAllNetworkInterfaces();
        }
    }
}

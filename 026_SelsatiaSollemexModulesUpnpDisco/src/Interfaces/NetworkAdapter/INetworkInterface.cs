/*
 * Supplies the network interface list through an instance, not a static call.
 */
using System.Net.NetworkInformation;

namespace Selsatia.Sollemex.Modules.UpnpDiscovery.Interfaces.NetworkAdapter
{
    public interface INetworkInterface
    {
        NetworkInterface[] GetAllNetworkInterfaces();
    }
}

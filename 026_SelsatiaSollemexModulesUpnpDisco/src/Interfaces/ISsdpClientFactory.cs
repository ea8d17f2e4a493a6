/*
 * Declares the factory that builds one SSDP client for a given source IP address.
 */
using System.Net;
using System.Net.NetworkInformation;

namespace Selsatia.Sollemex.Modules.UpnpDiscovery.Interfaces
{
    public interface ISsdpClientFactory
    {
        ISsdpClient Create(IPAddress sourceAddress);
    }
}

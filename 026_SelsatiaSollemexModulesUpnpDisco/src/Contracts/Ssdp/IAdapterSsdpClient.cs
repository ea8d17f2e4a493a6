using System.Net;

namespace Selsatia.Sollemex.Modules.UpnpDiscovery.Contracts.Ssdp
{
    /// <summary>
    /// SSDP client bound to one local adapter address; it sends the searches.
    /// </summary>
    public interface IAdapterSsdpClient : ISsdpClient
    {
        IPAddress AdapterAddress { get; }

        /// <summary>
        /// Searches at the SSDP address.
        /// </summary>
        void Discover(string deviceId = null, string requestId = null);

        void Discover(IPAddress address, string deviceId = null, string requestId = null);
    }
}

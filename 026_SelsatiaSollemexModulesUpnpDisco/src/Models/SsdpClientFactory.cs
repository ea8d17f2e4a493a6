/*
 * Creates an SSDP client through the generic factory and ties it to one local address. The address
 * is stored as text in LocalIpAddress, which the client parses when it sets up its sockets.
 */
using System.Net;
using Selsatia.Sollemex.Modules.UpnpDiscovery.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.Modules.UpnpDiscovery.Models
{
    public class SsdpClientFactory : ISsdpClientFactory
    {
        private readonly IGenericFactory genericFactory;

        public SsdpClientFactory(IGenericFactory genericFactory)
        {
            this.genericFactory = genericFactory;
        }

        public ISsdpClient Create(IPAddress sourceAddress)
        {
            var client = genericFactory.Create<ISsdpClient>();
            client.LocalIpAddress = sourceAddress.ToString();
            return client;
        }
    }
}

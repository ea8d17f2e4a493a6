using System.Net;
using Selsatia.Sollemex.Core.Contracts.Discovery;
using Selsatia.Sollemex.Core.Contracts.Http;

namespace Selsatia.Sollemex.Modules.UpnpDiscovery.Contracts.Ssdp.Handler
{
    /// <summary>
    /// Turns one raw SSDP message into event data; null when the message is dropped.
    /// </summary>
    public interface ISsdpTelegramHandler
    {
        /// <summary>
        /// specialHttpClient, when given, fetches the descriptions instead of the injected client.
        /// </summary>
        ISsdpEventArgs Handle(string message, IPEndPoint remoteEndpoint, IHttpClient specialHttpClient = null);
    }
}

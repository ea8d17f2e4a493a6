namespace Selsatia.Sollemex.Modules.UpnpDiscovery.Interfaces.Handler
{
    using System.Net;
    using Selsatia.Sollemex.Core.Contracts.Discovery;

    /// <summary>
    /// Turns one raw SSDP message into event data.
    /// </summary>
    public interface ISsdpTelegramHandler
    {
        /// <summary>
        /// Handles a response or notify message
        /// </summary>
        ISsdpEventArgs Handle(string message, IPEndPoint remoteEndpoint);
    }
}

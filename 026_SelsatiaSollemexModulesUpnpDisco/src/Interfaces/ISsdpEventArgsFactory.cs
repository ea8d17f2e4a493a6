/*
 * Builds SSDP event arguments from a parsed telegram and its sender, either from the telegram
 * alone or with UPnP and vendor device descriptions as well.
 */
using System.Net;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Discovery;
using Selsatia.Sollemex.Modules.UpnpDiscovery.Interfaces.Parser.Ssdp;
using Selsatia.Sollemex.Modules.UpnpDiscovery.Interfaces.Parser.Upnp;

namespace Selsatia.Sollemex.Modules.UpnpDiscovery.Interfaces
{
    public interface ISsdpEventArgsFactory
    {
        ISsdpEventArgs Create(ISsdpTelegram ssdpTelegram, IPEndPoint remoteEndpoint);

        /// <summary>
        /// In the implementation shown, either description may be null, and the missing values then
        /// come from headers or become empty strings.
        /// </summary>
        ISsdpEventArgs Create(ISsdpTelegram ssdpTelegram, IPEndPoint remoteEndpoint, IDeviceDescription upnpDeviceDescription,
            ISelsatiaDeviceDescription selsatiaDeviceDescription);
    }
}

/*
 * Sends SSDP search requests from a UDP socket bound to one local adapter address. Start creates
 * that socket on a port chosen by the system, sets both the multicast and the unicast TTL to 64,
 * runs the base start, and searches the default SSDP address at once. Each search sends a Selsatia
 * request, plus an Ise request when the ShowIseDevices toggle is on. Both requests go to the same
 * endpoint on SsdpPort. Discover relies on the UdpClient that Start creates, so Start must run
 * first.
 */
using Selsatia.Sollemex.Modules.UpnpDiscovery.Contracts.Ssdp;
using Selsatia.Sollemex.Modules.UpnpDiscovery.Contracts.Ssdp.Handler;
using Selsatia.Sollemex.Universal.FeatureToggles;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace Selsatia.Sollemex.Modules.UpnpDiscovery.Ssdp
{
    public class AdapterSsdpClient : SsdpClientBase, IAdapterSsdpClient
    {
        public AdapterSsdpClient(ISsdpTelegramHandler ssdpTelegramHandler, IPAddress adapterAddress) : base(ssdpTelegramHandler)
        {
            AdapterAddress = adapterAddress;
        }

        public IPAddress AdapterAddress { get; }

        public override void Start()
        {
            // Port 0 makes the operating system pick a free port; binding to AdapterAddress sends
            // requests out through that adapter.
            UdpClient = new UdpClient(new IPEndPoint(AdapterAddress, 0));
            UdpClient.Client.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastTimeToLive, 64);
            UdpClient.Ttl = 64;

            base.Start();

            // The first search runs only after base.Start.
            Discover();
        }

        public void Discover(string deviceId = null, string requestId = null)
        {
            Discover(SsdpDefaultAddress, deviceId, requestId);
        }

        public void Discover(IPAddress address, string deviceId = null, string requestId = null)
        {
            try
            {
                var request = CreateDiscoveryRequest(address, SsdpPort, null, DeviceManufacturer.Selsatia, requestId);
                var requestBytes = Encoding.ASCII.GetBytes(request);
                UdpClient.Send(requestBytes, requestBytes.Length, new IPEndPoint(address, SsdpPort));

                if (FeatureToggle.Instance["ShowIseDevices"])
                {
                    var requestIse = CreateDiscoveryRequest(address, SsdpPort, null, DeviceManufacturer.Ise, requestId);
                    var requestIseBytes = Encoding.ASCII.GetBytes(requestIse);
                    UdpClient.Send(requestIseBytes, requestIseBytes.Length, new IPEndPoint(address, SsdpPort));
                }

            }
            catch (SocketException sEx)
            {
                // Only socket errors are caught and logged at Info, for example from a socket
                // closed by Stop; other exceptions pass to the caller.
                Log.Info($"The socket for {AdapterAddress ?.ToString() ?? "Multicast"} was closed ({sEx.Message}).");
            }
        }
    }
}

/*
 * Listens for SSDP multicast traffic on the SSDP port and keeps group membership in line with the
 * adapters that come and go. Start creates a socket that permits address reuse and binds it to any
 * address on SsdpPort. It joins the multicast group on each current adapter, subscribes to the
 * provider's add and remove events, and starts adapter polling before running the base start. Stop
 * undoes these steps in reverse: it unsubscribes, drops membership per adapter, then runs the base
 * stop.
 */
using Selsatia.Sollemex.Modules.UpnpDiscovery.Contracts.Ssdp;
using Selsatia.Sollemex.Modules.UpnpDiscovery.Contracts.Ssdp.Handler;
using Selsatia.Sollemex.Modules.UpnpDiscovery.Interfaces.NetworkAdapter;
using Selsatia.Sollemex.Universal.Extensions;
using System.Net;
using System.Net.Sockets;

namespace Selsatia.Sollemex.Modules.UpnpDiscovery.Ssdp
{
    public class CyclicSsdpNotificationClient : SsdpClientBase, ICyclicSsdpNotificationClient
    {
        private readonly INetworkAdapterProvider networkAdapterProvider;

        public CyclicSsdpNotificationClient(ISsdpTelegramHandler ssdpTelegramHandler, INetworkAdapterProvider networkAdapterProvider) : base(ssdpTelegramHandler)
        {
            this.networkAdapterProvider = networkAdapterProvider;
        }

        public override void Start()
        {
            // With MulticastLoopback off, datagrams this socket sends are not delivered back to
            // it.
            UdpClient = new UdpClient()
            {
                MulticastLoopback = false,

                ExclusiveAddressUse = false
            };

            // ReuseAddress has to be set before Bind to take effect; it lets other sockets bind
            // the same SSDP port.
            UdpClient.Client.SetSocketOption(
                    SocketOptionLevel.Socket,
                    SocketOptionName.ReuseAddress,
                    true);

            UdpClient.Client.Bind(new IPEndPoint(IPAddress.Any, SsdpPort));

            // Adapters already present join the group before the add and remove events are wired
            // up.
            networkAdapterProvider.Adapters.ForEach(AddNetworkAdapter);

            networkAdapterProvider.AddEvent += AddNetworkAdapter;
            networkAdapterProvider.RemoveEvent += RemoveNetworkAdapter;

            networkAdapterProvider.StartAdapterPolling(null);

            base.Start();
        }

        public override void Stop()
        {
            // Unsubscribing first stops polling events from changing memberships while they are
            // being dropped.
            networkAdapterProvider.AddEvent -= AddNetworkAdapter;
            networkAdapterProvider.RemoveEvent -= RemoveNetworkAdapter;

            networkAdapterProvider.Adapters.ForEach(RemoveNetworkAdapter);

            base.Stop();
        }

        private void AddNetworkAdapter(INetworkAdapter adapter)
        {
            if (adapter.SupportsMulticast)
            {
                // adapter.Index selects the interface that joins the group; adapters without
                // multicast support are skipped.
                var multicastOption = new MulticastOption(SsdpDefaultAddress, adapter.Index);

                this.UdpClient.Client.SetSocketOption(
                        SocketOptionLevel.IP,
                        SocketOptionName.AddMembership,
                        multicastOption);
            }
        }

        private void RemoveNetworkAdapter(INetworkAdapter adapter)
        {
            try
            {
                // A client already closed by an earlier Stop has no socket left to drop from.
                if (adapter.SupportsMulticast && this.UdpClient?.Client != null)
                {

                    var multicastOption = new MulticastOption(SsdpDefaultAddress, adapter.Index);

                    this.UdpClient.Client.SetSocketOption(
                            SocketOptionLevel.IP,
                            SocketOptionName.DropMembership,
                            multicastOption);

                }
            }
            catch (SocketException ex)
            {
                // The failure is logged as a warning and not rethrown, so Stop goes on to drop
                // membership for the remaining adapters.
                Log.Warn($"Unable to drop multicast membership for adapter {adapter.Name} ({adapter.AddressV4}) from client {nameof(CyclicSsdpNotificationClient)} because of {ex.Message}.");
            }
        }
    }
}

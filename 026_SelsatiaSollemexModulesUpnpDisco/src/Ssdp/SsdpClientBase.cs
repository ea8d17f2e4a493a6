/*
 * Shared core for SSDP clients. Derived classes supply the UdpClient, and Start runs a receive
 * loop on it. Each received datagram is decoded as ASCII and passed to the telegram handler on a
 * thread-pool task, and any non-null result is raised through SsdpEvent. The isRunning flag links
 * Start, Stop and the loop: Stop clears it and closes the socket. CreateDiscoveryRequest builds
 * M-SEARCH text from placeholder templates so derived classes can send it.
 */
namespace Selsatia.Sollemex.Modules.UpnpDiscovery.Ssdp
{
    using System;
    using System.Net;
    using System.Net.Sockets;
    using System.Text;
    using System.Threading.Tasks;
    using Selsatia.Sollemex.Core.Contracts.Discovery;
    using Selsatia.Sollemex.Modules.UpnpDiscovery.Contracts.Ssdp;
    using Selsatia.Sollemex.Modules.UpnpDiscovery.Contracts.Ssdp.Handler;
    using log4net;

    public abstract class SsdpClientBase : ISsdpClient
    {
        private readonly ISsdpTelegramHandler ssdpTelegramHandler;

        private static readonly string DeviceUuidIdentifier = "uuid:{DEVICEID}";

        private static readonly string RidSuffix = "RID: {ID}\r\n";

        /// <summary>
        /// CreateDiscoveryRequest fills the brace placeholders; {RID} becomes either a RID header
        /// line or nothing, and the final CRLF ends the header block.
        /// </summary>
        private static readonly string MSearchRequest =
            "M-SEARCH * HTTP/1.1\r\nHOST: {ADDRESS}:{PORT}\r\nMAN: \"ssdp:discover\"\r\nMX: 3\r\nST: {DeviceIdentifier}\r\nUSER-AGENT: {UserAgentIdentifier}\r\n{RID}\r\n";

        private const string AddressIdentifier = "{ADDRESS}";

        private const string PortIdentifier = "{PORT}";

        private const string DeviceIdentifier = "{DeviceIdentifier}";

        private const string UserAgentIdentifierVar = "{UserAgentIdentifier}";

        private const string DeviceUrnIdentifier = "urn:selsatia-de:device:Device:1";

        private const string DeviceUrnIdentifierIse = "urn:ise-de:device:Device:1";

        private const string UserAgentIdentifier = "Selsatia Protocol/2.0 UPnP/1.1 Selsatia SSDP Client/2.0";

        private const string UserAgentIdentifierIse = "ise Device OS/2.0 UPnP/1.1 ise SSDP Client/2.0";

        private const string DeviceIdIdentifier = "{DEVICEID}";

        private const string RidIdentifier = "{RID}";

        private const string IdIdentifier = "{ID}";

        private bool isRunning;

        protected const int SsdpPort = 1900;

        /// <summary>
        /// SSDP multicast group, used with port 1900; the SsdpMulticastAddress app setting may point it elsewhere.
        /// </summary>
        protected static readonly IPAddress SsdpDefaultAddress = IPAddress.Parse(System.Configuration.ConfigurationManager.AppSettings["SsdpMulticastAddress"] ?? "239.255.255.250");

        protected static readonly ILog Log = Selsatia.Sollemex.Universal.Logging.EnUsLogManager.GetLogger(typeof(SsdpClientBase));

        /// <summary>
        /// Selects the ST target and the user agent written into a discovery request.
        /// </summary>
        protected enum DeviceManufacturer
        {
            Selsatia = 0,
            Ise = 1
        }

        protected SsdpClientBase(ISsdpTelegramHandler ssdpTelegramHandler)
        {
            this.ssdpTelegramHandler = ssdpTelegramHandler;
        }

        protected UdpClient UdpClient { get; set; }

        public event Action<object, ISsdpEventArgs> SsdpEvent;

        public void Dispose()
        {
            this.Dispose(true);
        }

        public virtual void Start()
        {
            try
            {
                // A derived class is expected to assign UdpClient before Start; if it is still
                // null, the loop below exits at once.
                if (this.UdpClient != null)
                    this.UdpClient.Client.ReceiveTimeout = 2000;
                this.isRunning = true;
                // ReadUdpClient is async void, so Start returns at its first await; errors raised
                // after that never reach this catch and are logged inside the loop instead.
                ReadUdpClient(this.UdpClient);
            }
            catch (Exception ex)
            {
                Log.Error("Failed to start", ex);
                this.isRunning = false;
            }
        }

        public virtual void Stop()
        {
            try
            {
                // Cleared before the socket is closed, so the loop condition stops further
                // iterations once the pending receive fails.
                this.isRunning = false;
                // Closing the socket ends any pending receive, which then leaves the loop through
                // its ObjectDisposedException handler.
                this.UdpClient?.Close();
            }
            catch (Exception ex)
            {
                Log.Error("failed to stop", ex);
            }
        }

        protected static string CreateDiscoveryRequest(IPAddress address, int port = 1900, string deviceId = null,
            DeviceManufacturer manufacturer = DeviceManufacturer.Selsatia, string requestId = null)
        {
            string BuildDeviceIdentifier()
            {
                string manufacturerIdentifier = manufacturer == DeviceManufacturer.Selsatia
                    ? DeviceUrnIdentifier
                    : DeviceUrnIdentifierIse;

                return deviceId != null
                    ? DeviceUuidIdentifier.Replace(DeviceIdIdentifier, deviceId)
                    : manufacturerIdentifier;
            }

            string BuildUserAgent()
            {
                return manufacturer == DeviceManufacturer.Selsatia
                    ? UserAgentIdentifier
                    : UserAgentIdentifierIse;
            }

            string BuildRidIdentifier()
            {
                return requestId != null
                    ? RidSuffix.Replace(IdIdentifier, requestId)
                    : string.Empty;
            }

            return MSearchRequest
                .Replace(AddressIdentifier, address.ToString())
                .Replace(PortIdentifier, port.ToString())
                .Replace(DeviceIdentifier, BuildDeviceIdentifier())
                .Replace(UserAgentIdentifierVar, BuildUserAgent())
                .Replace(RidIdentifier, BuildRidIdentifier());
        }

        protected void RaiseSsdpEvent(ISsdpEventArgs args)
        {
            // Null results from the handler are dropped here, so subscribers never receive null
            // args.
            if (args != null)
                this.SsdpEvent?.Invoke(this, args);
        }

        private async void ReadUdpClient(UdpClient udpClient)
        {
            while ((udpClient?.Client != null) && this.isRunning)
            {
                try
                {
                    var result = await udpClient.ReceiveAsync().ConfigureAwait(false);
                    // Handling runs on a task that is not awaited, so the loop goes back to
                    // receiving at once, and events may be raised concurrently and out of arrival
                    // order.
                    _ = Task.Run(() =>
                    {
                        try
                        {
                            // The datagram is decoded as ASCII and passed with the sender
                            // endpoint; any exception here stays inside this task and is only
                            // logged.
                            var eventArgs = this.ssdpTelegramHandler.Handle(Encoding.ASCII.GetString(result.Buffer), result.RemoteEndPoint);
                            this.RaiseSsdpEvent(eventArgs);
                        }
                        catch (WebException)
                        {
                            Log.Debug("Server does not respond in time.");
                        }
                        catch (Exception e)
                        {
                            Log.Error(e.Message);
                        }
                    });
                }
                catch (ObjectDisposedException)
                {
                    // Names the adapter address when this client is an IAdapterSsdpClient and
                    // reports multicast otherwise; the loop then checks its condition again.
                    Log.Debug("Network adapter for " + ((this as IAdapterSsdpClient)?.AdapterAddress.ToString() ?? "multicast") + " was closed.");
                }
                catch (Exception ex)
                {
                    // Any other receive error is logged, and the loop keeps going while isRunning
                    // is true.
                    Log.Error(ex.Message);
                }
            }
        }

        private void Dispose(bool disposing)
        {
            // Disposing only stops the client, and Stop is what closes the socket.
            if (disposing)
                this.Stop();
        }
    }
}

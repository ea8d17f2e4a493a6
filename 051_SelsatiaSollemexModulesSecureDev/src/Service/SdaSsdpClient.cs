/*
 * Listens for SSDP traffic from Secure Device Access devices and sends M-SEARCH requests through
 * UDP servers created by the SDA API client. Start opens a listener socket on the SSDP multicast
 * group and port, then a discovery socket. Incoming datagrams are decoded and handed to a
 * thread-pool task, which passes them to the telegram handler together with the SDA HTTP client.
 * Any non-null result is raised as SsdpEvent. The two socket fields hold all runtime state, and
 * null means stopped. Discover sends through the listener socket, so it has no effect until Start
 * has opened the listener.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using LibSdaClient;
using log4net;
using log4net.Core;
using Selsatia.Sollemex.Core.Contracts.Discovery;
using Selsatia.Sollemex.Core.Contracts.Http;
using Selsatia.Sollemex.Modules.SecureDeviceAccess.Interface;
using Selsatia.Sollemex.Modules.SecureDeviceAccess.Wrapper;
using Selsatia.Sollemex.Modules.UpnpDiscovery.Contracts.Ssdp;
using Selsatia.Sollemex.Modules.UpnpDiscovery.Contracts.Ssdp.Handler;
using Selsatia.Sollemex.Universal.Logging;

namespace Selsatia.Sollemex.Modules.SecureDeviceAccess.Service
{
    /// <summary>
    /// Client for SSDP telegrams coming from Secure Device Access devices.
    /// </summary>
    internal class SdaSsdpClient : ISdaSsdpClient
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(SdaSsdpClient));

        /// <summary>
        /// Format of a MSearch request, used to discover new devices.
        /// </summary>
        private static readonly string MSearchRequest =
            "M-SEARCH * HTTP/1.1\r\n" +
            "HOST: {ADDRESS}:{PORT}\r\n" +
            "MAN: \"ssdp:discover\"\r\n" +
            "MX: 3\r\n" +
            "ST: {DeviceIdentifier}\r\n" +
            "USER-AGENT: Selsatia Protocol/2.0 UPnP/1.1 Selsatia SSDP Client/2.0\r\n" +
            "{RID}\r\n";

        /// <summary>
        /// This is the standard SSDP multicast group. The listener joins it, and every discovery
        /// request is sent to it.
        /// </summary>
        private static readonly IPAddress SsdpDefaultAddress = IPAddress.Parse("239.255.255.250");

        /// <summary>
        /// The standard SSDP port. It is used for the listener, the send destination and the
        /// default HOST port.
        /// </summary>
        private const int SsdpPort = 1900;

        /// <summary>
        /// These placeholders are replaced in MSearchRequest by CreateDiscoveryRequest.
        /// </summary>
        private const string AddressIdentifier = "{ADDRESS}";
        private const string PortIdentifier = "{PORT}";
        private const string DeviceIdentifier = "{DeviceIdentifier}";
        /// <summary>
        /// With a device id, the ST line becomes "uuid:" followed by that id. Without one, the ST
        /// line carries the device URN on the next line.
        /// </summary>
        private const string DeviceUuidIdentifier = "uuid:{DEVICEID}";
        private const string DeviceUrnIdentifier = "urn:selsatia-de:device:Device:1";
        private const string DeviceIdIdentifier = "{DEVICEID}";
        private const string RidIdentifier = "{RID}";
        /// <summary>
        /// The RID line is inserted only when a request id is given. It ends in its own CRLF, so
        /// the template's final CRLF still forms the blank line that ends the headers.
        /// </summary>
        private const string RidSuffix = "RID: {ID}\r\n";
        private const string IdIdentifier = "{ID}";

        private readonly ISsdpTelegramHandler ssdpTelegramHandler;
        private readonly ISdaApiClient client;
        private readonly ISdaHttpClient sdaHttpClient;

        /// <summary>
        /// This is the socket joined to the multicast group. IsListening and HandleSsdpMessage both
        /// treat null as "not listening".
        /// </summary>
        private LibSdaClient.UdpServer ssdpSocket;
        /// <summary>
        /// Opened with port 0 by StartDiscovery. Discovery requests are sent through ssdpSocket,
        /// not through this socket.
        /// </summary>
        private LibSdaClient.UdpServer discoverySocket;

        /// <summary>
        /// Only stores the dependencies. No socket is opened until Start.
        /// </summary>
        public SdaSsdpClient(ISsdpTelegramHandler ssdpTelegramHandler,
            ISdaApiClient client,
            ISdaHttpClient sdaHttpClient)
        {
            this.ssdpTelegramHandler = ssdpTelegramHandler;
            this.client = client;
            this.sdaHttpClient = sdaHttpClient;
        }

        /// <inheritdoc/>
        public event Action<object, ISsdpEventArgs> SsdpEvent;

        /// <inheritdoc/>
        public IPAddress AdapterAddress { get; set; }

        /// <inheritdoc/>
        public bool IsListening => ssdpSocket != null;

        /// <inheritdoc/>
        public bool IsDiscovering => discoverySocket != null;

        /// <summary>
        /// Starts the following instances:
        /// <list type="bullet">
        /// <item><description><see cref="StartListener"/></description></item>
        /// <item><description><see cref="StartDiscovery"/></description></item>
        /// </list>
        /// </summary>
        public void Start()
        {
            // The listener is started first because SendDiscoveryRequest sends through the
            // listener socket.
            StartListener();
            StartDiscovery();
        }

        /// <summary>
        /// Stops the following instances:
        /// <list type="bullet">
        /// <item><description><see cref="StopListener"/></description></item>
        /// <item><description><see cref="StopDiscovery"/></description></item>
        /// </list></summary>
        public void Stop()
        {
            StopListener();
            StopDiscovery();
        }

        /// <inheritdoc/>
        public void Discover(string deviceId = null, string requestId = null)
        {
            // default for IPAddress is null, so the overload below substitutes the multicast
            // address.
            Discover(default, deviceId, requestId);
        }

        /// <inheritdoc/>
        public void Discover(IPAddress address, string deviceId = null, string requestId = null)
        {
            // The address only fills the HOST line. The port is always SsdpPort.
            SendDiscoveryRequest(CreateDiscoveryRequest(address ?? SsdpDefaultAddress 
                                                                , port: SsdpPort
                                                                , deviceId: deviceId
                                                                , requestId: requestId));
        }

        /// <inheritdoc/>
        public void Dispose()
        {
            // The finally block releases the discovery socket and the HTTP client even if stopping
            // the listener throws.
            try
            {
                StopListener();
            }
            finally
            {
                StopDiscovery();
                (this.sdaHttpClient as IDisposable)?.Dispose();
            }
        }

        private static string CreateDiscoveryRequest(IPAddress address
            , int port = SsdpPort
            , string deviceId = null
            , string requestId = null)
        {
            return MSearchRequest
                .Replace(AddressIdentifier, address.ToString())
                .Replace(PortIdentifier, port.ToString())
                .Replace(DeviceIdentifier, deviceId == null ? DeviceUrnIdentifier : DeviceUuidIdentifier.Replace(DeviceIdIdentifier, deviceId))
                .Replace(RidIdentifier, requestId == null ? string.Empty : RidSuffix.Replace(IdIdentifier, requestId));
        }

        /// <summary>
        /// The cast throws InvalidCastException unless CreateUdpSocket returns a UdpServerWrapper.
        /// The open uses port 0 and a 10000 timeout.
        /// </summary>
        private UdpServer CreateDiscoverySocket()
        {
            var wrapper = client.CreateUdpSocket();
            wrapper.OpenSync(0, 10000);

            return ((UdpServerWrapper)wrapper).UdpServer;
        }

        private void SendDiscoveryRequest(string message)
        {
            // ASCII encoding turns any non-ASCII character in a device or request id into '?'.
            var buffer = Encoding.ASCII.GetBytes(message);

            var serverEndpoint = new IPEndPoint(SsdpDefaultAddress, SsdpPort);

            // When the listener is not running, ssdpSocket is null and nothing is sent. The
            // datagram always goes to the multicast group and port, whatever address the HOST line
            // holds.
            ssdpSocket?.SendToSync(serverEndpoint.Address, (ushort) serverEndpoint.Port, buffer, 10000u);
        }

        /// <summary>
        /// This is the listener's OnDataHandler callback. The null check drops data that arrives
        /// after StopListener has cleared the field.
        /// </summary>
        private void HandleSsdpMessage(IPAddress remoteipaddress, ushort remoteport, byte[] data)
        {
            if (this.ssdpSocket == null)
            {
                return;
            }

            HandleSsdpMessage(Encoding.UTF8.GetString(data), new IPEndPoint(remoteipaddress, remoteport));
        }

        private void HandleSsdpMessage(string message, IPEndPoint endPoint)
        {
            // The task is not awaited, so the socket callback returns at once. Telegrams are then
            // handled on thread-pool threads, possibly at the same time and out of order.
            DispatchSsdpTelegramAsync(message, endPoint);
        }

        private Task DispatchSsdpTelegramAsync(string message, IPEndPoint endPoint)
        {
            return Task.Run(() => DispatchSsdpTelegram(message, endPoint));
        }

        private void DispatchSsdpTelegram(string message, IPEndPoint endPoint)
        {
            try
            {
                Log.DebugFormat("SSDP dispatch from {0}: {1}", endPoint, message);
                
                // A null result means the telegram produced no event. An IOException is logged at
                // debug level as a failed device description fetch, and any other exception is
                // logged as an error with the message.
                var args = this.ssdpTelegramHandler.Handle(message, endPoint, sdaHttpClient);

                if (args != null)
                {
                    // With no subscribers, the parsed result is only logged and then dropped.
                    if (SsdpEvent != null)
                    {
                        SsdpEvent(this, args);
                    }
                    else
                    {
                        Log.InfoFormat("SSDP: no listeners registerd [{0}]", AdapterAddress);
                    }
                }
            }
            catch (IOException ex)
            {
                Log.Debug($"Could not get deviceDescriptionXml from ({endPoint})", ex);
            }
            catch (Exception ex)
            {
                Log.Error($"SSDP telegram could not be parsed ({endPoint}) - message: ({message})", ex);
            }
        }

        private void StartListener()
        {
            if (this.ssdpSocket == null)
            {
                // localendpoint is used only in the error log. The socket itself is opened on the
                // multicast address.
                var localendpoint = new IPEndPoint(AdapterAddress ?? IPAddress.Any, SsdpPort);

                try
                {
                    this.ssdpSocket = ((UdpServerWrapper)this.client.CreateUdpSocket()).UdpServer;

                    // When the open fails, the socket is disposed and the field is cleared, so
                    // IsListening reports false and later Start calls create a new socket.
                    if (!this.ssdpSocket.OpenSync(SsdpDefaultAddress, SsdpPort, 10000u))
                    {
                        Log.Info(string.Format("SSDP server creation failed for {0}.", SsdpDefaultAddress));
                        // Disposing and clearing the failed socket leaves IsListening false, so a
                        // later Start tries again.
                        this.StopListener();
                        return;
                    }

                    // The handler is attached only after a successful open, which matches the
                    // detach in StopListener.
                    this.ssdpSocket.OnDataHandler += HandleSsdpMessage;

                    Log.Info(string.Format("SSDP server bind successful [{0}].", this.ssdpSocket.LocalAddress));
                }
                catch (Exception ex)
                {
                    Log.Error(string.Format("SSDP server bind failed [{0}]", localendpoint), ex);
                }
            }
            else
            {
                // Reached when a listener already exists. The existing socket is kept unchanged.
                Log.Info("Start listener failed for 239.255.255.250");
            }
        }

        private void StartDiscovery()
        {
            if (this.discoverySocket == null)
            {
                // Any exception from opening the socket propagates out of Start, because nothing
                // here catches it.
                this.discoverySocket = CreateDiscoverySocket();
            }
        }

        private void StopListener()
        {
            if (this.ssdpSocket != null)
            {
                // Detaching first and then clearing the field means late data reaching
                // HandleSsdpMessage is ignored.
                this.ssdpSocket.OnDataHandler -= HandleSsdpMessage;
                this.ssdpSocket.Dispose();
                this.ssdpSocket = null;
            }
        }

        private void StopDiscovery()
        {
            if (this.discoverySocket != null)
            {
                this.discoverySocket.Dispose();
                this.discoverySocket = null;
            }
        }
    }
}

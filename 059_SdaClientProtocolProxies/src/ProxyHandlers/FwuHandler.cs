/*
 * Finds devices in the remote network by SSDP discovery, puts TCP proxies in front of ports 8080
 * and 4433 of each matching device, and publishes the local proxy ports over a named pipe.
 * DoExpose runs the steps in order: it multicasts one M-SEARCH, collects matching replies during a
 * fixed wait, builds the proxy pairs, then arms the pipe server. Each pipe client that connects
 * receives the text from GetProxyInfo, after which the pipe disconnects and waits for the next
 * client. Dispose tears down the proxies and the pipe, which ends that wait loop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using LibSdaClient;
using SdaClientProtocolProxies.KnxIp;
using SdaClientProtocolProxies.Properties;
using SdaClientProtocolProxies.Settings;
using SdaClientProtocolProxies.TcpUdpProxies;
using System.IO;
using System.IO.Pipes;

namespace SdaClientProtocolProxies.ProxyHandlers
{
    public class FwuHandler : IDisposable
    {
        private readonly ActiveConnection _connection;
        private readonly Action<string> _addLineToConnectionLog;
        private readonly IConnectionNotifications _connectionNotifications;
        private bool _exposed;
        private UdpServer _udpServer;
        /// <summary>
        /// Addresses whose SSDP reply matched. The UDP receive callback fills it under a lock, and
        /// DoExpose removes a device when its proxies fail, so afterwards each entry has both
        /// proxies in _openConnections.
        /// </summary>
        private List<IPAddress> _iseSmartConnectDevices;
        /// <summary>
        /// The started proxies, two per device, looked up by remote address and remote port in
        /// GetProxyInfo and ExposeInfo.
        /// </summary>
        private List<TcpProxy> _openConnections = new List<TcpProxy>();

        private NamedPipeServerStream _pipeServer;
        private IAsyncResult _fwuInfoTask;


        public FwuHandler(ActiveConnection connection, Action<string> addLineToConnectionLog,
            IConnectionNotifications connectionNotifications)
        {
            _connection = connection;
            _addLineToConnectionLog = addLineToConnectionLog;
            _connectionNotifications = connectionNotifications;
        }

        public void DoExpose()
        {
            try
            {
                _udpServer = new UdpServer(_connection.Client);
                _udpServer.OnDataHandler += UdpServerOnOnDataHandler;
                string request = "M-SEARCH * HTTP/1.1\r\n";
                request += "HOST: 239.255.255.250:1900\r\n";
                request += "MAN: \"ssdp:discover\"\r\n";
                request += "MX: 2\r\n";
                request += "ST: upnp:rootdevice\r\n";
                request += "\r\n";

                // The open must succeed within 2000 ms, otherwise an SdaException ends DoExpose,
                // though the finally block still marks the handler exposed.
                if (!_udpServer.OpenSync(IPAddress.Parse(GlobalSettings.SsdpMulticastAddress), 0, 2000))
                {
                    throw new SdaException("Error opening SSDP Client in remote network");
                }
                GlobalSettings.Logger.InfoFormat("SSDP UDP server running on " +
                    _udpServer.LocalAddress + ":" + _udpServer.LocalPort);
                // Created before the request is sent, so the receive callback finds the list ready
                // when replies arrive.
                _iseSmartConnectDevices = new List<IPAddress>();
                _udpServer.SendToAsync(IPAddress.Parse(GlobalSettings.SsdpMulticastAddress), 1900, Encoding.UTF8.GetBytes(request));

                // Replies are gathered only during this blocking wait of SdaTimeout; the handler
                // is detached and the server disposed right after, so later replies are dropped
                // and the list stays unchanged during the loop below.
                Thread.Sleep(
                    GlobalSettings
                        .SdaTimeout);

                _udpServer.OnDataHandler -= UdpServerOnOnDataHandler;
                _udpServer.Dispose();
                _udpServer = null;

                // create proxies for all known devices
                foreach (var iseSmartConnectDevice in _iseSmartConnectDevices.ToArray())
                {
                    // The loop walks a ToArray snapshot because the catch below removes the
                    // failing device from the list itself. Both proxies get local port 0, and the
                    // ports actually used are read back later through LocalPort.
                    var fwuDescriptionProxy = new TcpProxy(
                        new TcpProxySetting(iseSmartConnectDevice, 8080, 0), _addLineToConnectionLog,
                        _connectionNotifications, TcpConnectionSendOptions.Default, "FWU");
                    var fwuUpdateProxy = new TcpProxy(
                        new TcpProxySetting(iseSmartConnectDevice, 4433, 0), _addLineToConnectionLog,
                        _connectionNotifications, TcpConnectionSendOptions.Default, "FWU");
                    try
                    {
                        fwuDescriptionProxy.Start(_connection.Client, false);
                        fwuUpdateProxy.Start(_connection.Client, false);
                        GlobalSettings.Logger.DebugFormat(
                            "created proxy for ise device {0} with local ports {1} and {2}",
                            iseSmartConnectDevice, fwuDescriptionProxy.LocalEndpoint, fwuUpdateProxy.LocalEndpoint);
                        _openConnections.Add(fwuDescriptionProxy);
                        _openConnections.Add(fwuUpdateProxy);
                    }
                    catch (Exception ex)
                    {
                        GlobalSettings.Logger.ErrorFormat(
                            "failed to create FWU proxies for device {0}: {1}", iseSmartConnectDevice, ex.Message);
                        // Both proxies are disposed even if only one started, and neither was
                        // added to _openConnections, so the device is left out of the published
                        // info.
                        fwuDescriptionProxy.Dispose();
                        fwuUpdateProxy.Dispose();
                        _iseSmartConnectDevices.Remove(iseSmartConnectDevice);
                    }
                }

                // pipe server to tell the proxy information to the caller
                _pipeServer = new NamedPipeServerStream("iseSmartConnectKnxUpdateProxies",
                    PipeDirection.Out, 1, PipeTransmissionMode.Message, PipeOptions.Asynchronous);
                // The pipe is output-only, uses message mode and allows a single instance;
                // BeginWaitForConnection returns at once, and DoPipeCommunication runs when a
                // client connects.
                _fwuInfoTask = _pipeServer.BeginWaitForConnection(DoPipeCommunication, null);
            }
            finally
            {
                // Set even when discovery or proxy creation throws, so IsExposed reports true
                // after any DoExpose attempt.
                _exposed = true;
            }
        }

        private void DoPipeCommunication(IAsyncResult ar)
        {
            // Reads the field once into a local because DoUnexpose can null it from another
            // thread; a null field means the handler was unexposed, and the loop stops.
            var pipeServer = _pipeServer;
            if (pipeServer == null)
            {
                return;
            }

            try
            {
                pipeServer.EndWaitForConnection(ar);
                var msg = Encoding.UTF8.GetBytes(GetProxyInfo());
                pipeServer.Write(msg, 0, msg.Length);
                // Keeps the client connected for a second after the write so it can read the
                // message before Disconnect ends the connection.
                Thread.Sleep(1000);
            }
            catch (ObjectDisposedException)
            {
                // Thrown once DoUnexpose has disposed the pipe; returning here ends the accept
                // loop without re-arming it.
                return;
            }
            catch (IOException ex)
            {
                // An I/O error with one client is only logged; control falls through to disconnect
                // and re-arm, so later clients are still served.
                GlobalSettings.Logger.ErrorFormat("FWU pipe communication failed: {0}", ex.Message);
            }

            try
            {
                pipeServer.Disconnect();
                // Re-arming lets this callback serve clients one after another for as long as the
                // pipe exists.
                _fwuInfoTask = pipeServer.BeginWaitForConnection(DoPipeCommunication, null);
            }
            catch (Exception ex)
            {
                GlobalSettings.Logger.ErrorFormat("FWU pipe could not wait for next client: {0}", ex.Message);
            }
        }

        /// <summary>
        /// Builds one entry per device: the LAN address, a colon, the description port, a comma,
        /// the update port, then '@'. For local ports 50001 and 50002 an entry ends in
        /// ':50001,50002@'. A device lacking either proxy is logged and skipped, and with no
        /// devices the result is an empty string.
        /// </summary>
        private string GetProxyInfo()
        {
            var info = new StringBuilder();
            var localIpAddress = LocalIpAddressHelper.GetLanIpAddress();
            foreach (var iseSmartConnectDevice in _iseSmartConnectDevices)
            {
                var remoteDeviceIpAddress = iseSmartConnectDevice.ToString();
                // Proxies are matched by comparing the address text with RemoteIpOrDns and by the
                // remote port: 8080 for the description proxy, 4433 for the update proxy.
                var fwuProxyDescription = _openConnections.FirstOrDefault(c =>
                    (c.RemoteIpOrDns == remoteDeviceIpAddress) && (c.RemotePort == 8080));
                var fwuProxyUpdate = _openConnections.FirstOrDefault(c =>
                    (c.RemoteIpOrDns == remoteDeviceIpAddress) && (c.RemotePort == 4433));
                if ((fwuProxyDescription != null) && (fwuProxyUpdate != null))
                {
                    info.Append($"{localIpAddress}:{fwuProxyDescription.LocalPort},{fwuProxyUpdate.LocalPort}@");
                }
                else
                {
                    GlobalSettings.Logger.ErrorFormat(
                        "error getting proxy info for {0}", iseSmartConnectDevice);
                }
            }

            return info.ToString();
        }

        private void UdpServerOnOnDataHandler(IPAddress remoteIpAddress, ushort remotePort, byte[] data)
        {
            string ssdpResponse = Encoding.UTF8.GetString(data);
            GlobalSettings.Logger.DebugFormat("SSDP response: {0}", ssdpResponse);
            // Only replies containing the expected device-name header line count; anything else is
            // just logged at debug level.
            if (ssdpResponse.Contains("DEVICENAME.GDS.ISE.DE: ise smart connect KNX"))
            {
                lock (_iseSmartConnectDevices)
                {
                    _iseSmartConnectDevices.Add(remoteIpAddress);
                }
            }
        }

        /// <summary>
        /// Uses First, which throws when a proxy is missing; it finds both only because DoExpose
        /// removed devices whose proxies failed. The proxy on remote port 8080 is reported as the
        /// description port and the one on 4433 as the update port.
        /// </summary>
        public string ExposeInfo
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine(Resources.MessageSuccessfullyStartedFwu);
                sb.AppendLine();
                foreach (var iseDevice in _iseSmartConnectDevices)
                {
                    var ipString = iseDevice.ToString();
                    var updateProxy = _openConnections.First(c =>
                        c.RemoteIpOrDns == ipString && c.RemotePort == 8080);
                    var fwuProxy = _openConnections.First(c =>
                        c.RemoteIpOrDns == ipString && c.RemotePort == 4433);
                    sb.AppendLine(
                        $"- device {iseDevice} with local ports {updateProxy.LocalPort} (description) and {fwuProxy.LocalPort} (update)");
                }

                return sb.ToString();
            }
        }

        /// <summary>
        /// Disposes every proxy and the pipe, so a pending DoPipeCommunication stops at its null
        /// check or in its ObjectDisposedException handler; _exposed is cleared even if a dispose
        /// throws.
        /// </summary>
        private void DoUnexpose()
        {
            try
            {
                _openConnections.ForEach(c =>
                {
                    c.Dispose();
                });
                _openConnections.Clear();
                if (_pipeServer != null)
                {
                    _pipeServer.Dispose();
                    _pipeServer = null;
                }
            }
            finally
            {
                _exposed = false;
            }
        }

        public bool IsExposed => _exposed;

        /// <summary>
        /// Works without a prior DoExpose, since the proxy list starts empty and a null pipe is
        /// skipped.
        /// </summary>
        public void Dispose()
        {
            DoUnexpose();
        }
    }
}

/*
 * Discovers KNX/IP devices through a UDP server opened over an SDA client. Run opens the socket on
 * the KNX multicast address, sends a SEARCH_REQUEST and a SEARCH_REQUEST_EXTENDED, and starts a
 * timer that drops stale devices and sends both requests again every cycle. Replies reach
 * udpServer_OnDataHandler, which records each device and attaches extended replies to it, holding
 * them back when they arrive before the basic reply. Found and removed events are raised only for
 * devices that support tunneling or device management above version 1. _udpServerLock guards
 * sending and teardown of the socket, and _devicesLock guards the device list.
 */
using LibSdaClient;
using log4net;
using SdaClientProtocolProxies.KnxIp.KnxIpMessages;
using SdaClientProtocolProxies.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;

namespace SdaClientProtocolProxies.KnxIp
{
    public class KnxDiscovery : IDisposable
    {
        private static readonly ILog Log = LogManager.GetLogger("KnxDiscovery");
        /// <summary>
        /// One cycle sets the resend period, the 55 s threshold in TriggerSendSearchRequest (cycle
        /// minus 5 s) and the removal age in CheckForRemovedDevices (three cycles, 180 s).
        /// </summary>
        private static readonly TimeSpan _remoteDiscoveryCycle = TimeSpan.FromSeconds(60);
        private readonly Action<string> _addLineToConnectionLog;
        private UdpServer _udpServer;
        private List<KnxIpDevice> _knxDevices = new List<KnxIpDevice>();
        /// <summary>
        /// Holds extended replies whose MAC has no device yet. They wait here until a matching
        /// SEARCH_RESPONSE creates that device.
        /// </summary>
        private List<SearchResponseExtended> _unassignedExtendedResponses = new List<SearchResponseExtended>();
        private IProxyManagement _proxyManagement;
        private IPAddress _remoteIp;
        private readonly object _udpServerLock = new object();
        private readonly object _devicesLock = new object();
        private DateTime _lastDiscoveryRequestSent;
        private Timer _timer;
        /// <summary>
        /// Volatile so the timer callback thread sees the flag set by Dispose and does not re-arm
        /// the timer afterwards.
        /// </summary>
        private volatile bool _isDisposed;

        public KnxDiscovery(Action<string> addLineToConnectionLog)
        {
            _addLineToConnectionLog = addLineToConnectionLog;
            _isDisposed = false;
        }

        public bool SupportDevicesWithLocalIpAddressForTestPurposes { get; set; }

        /// <summary>
        /// Returns null on success, or a formatted error message when the UDP server cannot be
        /// opened. It first frees any earlier socket and timer, so calling Run again replaces them.
        /// The override address, when given, is put into the HPAI of the outgoing requests.
        /// </summary>
        public string Run(ActiveConnection activeConnection, IProxyManagement proxyManagement, IPAddress overrideRemoteIp = null)
        {
            var sdaClient = activeConnection.Client;
            FreeResources();
            _proxyManagement = proxyManagement;

            _udpServer = new UdpServer(sdaClient);
            _udpServer.OnDataHandler += udpServer_OnDataHandler;
            _remoteIp = overrideRemoteIp ?? activeConnection.RemoteIp;

            if (_udpServer.OpenSync(IPAddress.Parse(GlobalSettings.KnxIpMulticastAddress), 0, (uint)GlobalSettings.SdaTimeout.TotalMilliseconds))
            {
                sdaClient.Resolver.GetHostByNameSync(String.Empty, (uint)GlobalSettings.SdaTimeout.TotalMilliseconds);
                SendSearchRequests();
                Log.InfoFormat("UDP server running on {0}:{1}, sent out initial SEARCH_REQUEST + EXTENDED", _udpServer.LocalAddress, _udpServer.LocalPort);
                // The first tick comes one cycle after start. The callback stops the timer while
                // it prunes and resends, so ticks do not overlap. Exceptions are only logged, and
                // the finally block re-arms the timer unless disposal has begun.
                _timer = new Timer(
                    (state) =>
                    {
                        try
                        {
                            _timer.Change(-1, -1);
                            CheckForRemovedDevices();
                            SendSearchRequests();
                        }
                        catch (Exception ex)
                        {
                            Log.FatalFormat("exception in remote discovery timer: {0}", ex);
                        }
                        finally
                        {
                            if (!_isDisposed)
                                _timer.Change(_remoteDiscoveryCycle, _remoteDiscoveryCycle);
                        }
                    }, null, _remoteDiscoveryCycle, _remoteDiscoveryCycle
                );
            }
            else
            {
                Log.FatalFormat("failed to open UDP server for KNX discovery on Service {0}", SdaClient.ShortServiceId(sdaClient.ServiceId));
                return string.Format(Resources.MsgFailedToStartKnxIpDiscovery, SdaClient.ShortServiceId(sdaClient.ServiceId));
            }

            return null;
        }

        /// <summary>
        /// Needs Run to have created _timer. If the last request went out less than 55 s ago, the
        /// next tick is pulled forward to 3 s from now; otherwise the regular tick is close anyway.
        /// For example, a request sent 10 s ago gives 10 &lt; 55, so the tick fires 3 s later and
        /// its finally block resets the period to 60 s.
        /// </summary>
        public void TriggerSendSearchRequest()
        {
            if (_isDisposed)
                return;

            if ((DateTime.UtcNow - _lastDiscoveryRequestSent) < (_remoteDiscoveryCycle - TimeSpan.FromSeconds(5)))
            {
                Log.Info("Triggering sending search request");
                _timer.Change(TimeSpan.FromSeconds(3), TimeSpan.FromSeconds(3));
            }
        }

        /// <summary>
        /// Only stops the timer without disposing it. TriggerSendSearchRequest can still re-arm it.
        /// </summary>
        public void DisableContinuousDiscovery()
        {
            _timer?.Change(-1, -1);
        }

        /// <summary>
        /// Devices whose last response is older than three cycles are collected under the lock.
        /// They are then removed one by one, and the event is raised outside the lock. Example:
        /// with the 60 s cycle, a device last heard 181 s ago is dropped. The removal event fires
        /// only for devices that qualified for the found event.
        /// </summary>
        private void CheckForRemovedDevices()
        {
            var list = new List<KnxIpDevice>();
            lock (_devicesLock)
            foreach (var device in _knxDevices)
            {
                if (device.LatestDiscoveryResponse < (DateTime.UtcNow - (_remoteDiscoveryCycle + _remoteDiscoveryCycle + _remoteDiscoveryCycle)))
                    list.Add(device);
            }

            list.ForEach(d =>
            {
                lock (_devicesLock)
                    _knxDevices.Remove(d);
                if (OnKnxIpDeviceRemoved != null)
                {
                    if (d.SupportsKnxIpDevMgmtV2 || d.SupportsTunneling)
                    {
                        Log.DebugFormat("removing device {0}", d);
                        OnKnxIpDeviceRemoved(this, new KnxDiscoveryEventArgs(d));
                    }
                }
            });
        }

        /// <summary>
        /// The HPAI carries _remoteIp and the server's local port, so the devices' replies are
        /// addressed back to this UDP server. Both requests go to port 3671 of the multicast
        /// address. The timestamp is set after the lock is released and is read by
        /// TriggerSendSearchRequest.
        /// </summary>
        private void SendSearchRequests()
        {
            lock (_udpServerLock)
            {
                var req = new SearchRequest();
                req.Hpai.IpAddress = _remoteIp;
                req.Hpai.Port = _udpServer.LocalPort;
                _udpServer.SendToSync(IPAddress.Parse(GlobalSettings.KnxIpMulticastAddress), 3671, (byte[])req, (uint)GlobalSettings.SdaTimeout.TotalMilliseconds);
                var req2 = new SearchRequestExtended();
                req2.Hpai.IpAddress = _remoteIp;
                req2.Hpai.Port = _udpServer.LocalPort;
                _udpServer.SendToSync(IPAddress.Parse(GlobalSettings.KnxIpMulticastAddress), 3671, (byte[])req2, (uint)GlobalSettings.SdaTimeout.TotalMilliseconds);
                Log.DebugFormat("sent out SEARCH_REQUEST + EXTENDED from {0}:{1}", _remoteIp, _udpServer.LocalPort);
            }

            _lastDiscoveryRequestSent = DateTime.UtcNow;
        }

        public delegate void KnxIpDeviceHandler(object sender, KnxDiscoveryEventArgs e);

        public event KnxIpDeviceHandler OnKnxIpDeviceFound;

        public event KnxIpDeviceHandler OnKnxIpDeviceRemoved;

        private void udpServer_OnDataHandler(IPAddress remoteIpAddress, ushort remotePort, byte[] data)
        {
            // Replies from local addresses are ignored unless the test flag allows them.
            if (!SupportDevicesWithLocalIpAddressForTestPurposes && LocalIpAddressHelper.IsLocalAddress(remoteIpAddress))
                return;

            if (SearchResponse.IsOfType(data))
            {
                var response = new SearchResponse();
                response.FromByteArray(data);
                Log.DebugFormat("received SEARCH_RESPONSE {0}", response);

                KnxIpDevice knxDevice;
                // A device is identified by MAC together with individual address, so one MAC
                // reporting two individual addresses yields two devices.
                lock (_devicesLock)
                    knxDevice = _knxDevices.FirstOrDefault(d => d.MacAddress.Equals(response.DeviceInfo.MacAddress) && (d.IndividualAddress.Address == response.DeviceInfo.IndividualAddress.Address));
                if (knxDevice == null)
                {
                    knxDevice = new KnxIpDevice(_proxyManagement, response)
                    {
                        Name = (response.DeviceInfo.Status.HasFlag(DeviceStatus.ProgMode) ? "* " : string.Empty) + response.DeviceInfo.DeviceFriendlyName,
                        IndividualAddress = response.DeviceInfo.IndividualAddress,
                        IpAddress = response.Hpai != null && !IPAddress.Any.Equals(response.Hpai.IpAddress) ? response.Hpai.IpAddress : remoteIpAddress,
                        KnxIpPort = response.Hpai != null && response.Hpai.Port != 0 ? response.Hpai.Port : remotePort,
                        MacAddress = response.DeviceInfo.MacAddress,
                        SupportsTunneling = response.SupportedServiceFamilies.Any(s => s.Family == ServiceFamily.Tunneling),
                        SupportsKnxIpDevMgmtV2 = response.SupportedServiceFamilies.Any(s => s.Family == ServiceFamily.IpDevMgmt && s.Version > 1),
                        SupportsTcp = response.SupportedServiceFamilies.Any(s => s.Family == ServiceFamily.Core && s.Version > 1),
                        OriginalResponse = response
                    };
                    lock (_devicesLock)
                        _knxDevices.Add(knxDevice);

                    // Picks up an extended reply that arrived before this basic reply, matching on
                    // MAC only.
                    var extResponse = _unassignedExtendedResponses.FirstOrDefault(r => r.DeviceInfo.MacAddress.Equals(response.DeviceInfo.MacAddress));
                    if (extResponse != null)
                    {
                        Log.DebugFormat("UDP discovery - assign ext response {0} to device {1}", extResponse, knxDevice);
                        _unassignedExtendedResponses.Remove(extResponse);
                        knxDevice.OriginalResponseExtended = extResponse;
                    }

                    if (OnKnxIpDeviceFound != null && (knxDevice.SupportsKnxIpDevMgmtV2 || knxDevice.SupportsTunneling))
                    {
                        Log.DebugFormat("eventing device {0}", knxDevice);
                        OnKnxIpDeviceFound(this, new KnxDiscoveryEventArgs(knxDevice));
                    }
                }
                else
                {
                    // A known device only gets its stored response replaced; no found event is
                    // raised again.
                    knxDevice.OriginalResponse = response;
                }

            }
            else if (SearchResponseExtended.IsOfType(data))
            {
                var response = new SearchResponseExtended();
                response.FromByteArray(data);

                Log.DebugFormat("received SEARCH_RESPONSE_EXTENDED {0}", response);

                KnxIpDevice knxDevice;
                lock (_devicesLock)
                    knxDevice = _knxDevices.FirstOrDefault(d => d.MacAddress.Equals(response.DeviceInfo.MacAddress));
                if (knxDevice != null)
                {
                    Log.DebugFormat("UDP discovery - applied ext response {0} to device {1}", response, knxDevice);
                    knxDevice.OriginalResponseExtended = response;
                }
                else
                {
                    // Only the first buffered extended reply per unknown MAC is kept; later ones
                    // for that MAC are dropped.
                    var r = _unassignedExtendedResponses.FirstOrDefault(n => n.DeviceInfo.MacAddress.Equals(response.DeviceInfo.MacAddress));
                    if (r == null)
                    {
                        Log.DebugFormat("UDP discovery - save ext response {0} for later use", response);
                        _unassignedExtendedResponses.Add(response);
                    }
                }
            }
            else
            {
                // Any other packet is only logged: as info with its service type if the KNX/IP
                // header is valid, otherwise as an error.
                if (Header.IsValidHeader(data))
                    Log.InfoFormat("UDP discovery - unexpected KNX-IP data {3} from {0}:{1}: {2}", remoteIpAddress, remotePort, data.ByteArrayToString(0), Header.TryGetServiceTypeIdAsString(data));
                else
                    Log.ErrorFormat("UDP discovery - unexpected non-KNX-IP data from {0}:{1}: {2}", remoteIpAddress, remotePort, data.ByteArrayToString(0));
            }
        }

        public void Dispose()
        {
            // The flag is set before teardown so that a running timer callback will not re-arm.
            _isDisposed = true;
            FreeResources();
        }

        /// <summary>
        /// Called from Dispose and at the start of Run. The data handler is unsubscribed before the
        /// server is disposed, so no further replies reach this object. Setting the field to null
        /// lets a later Run create a new server.
        /// </summary>
        private void FreeResources()
        {
            _timer?.Dispose();

            if (_udpServer != null)
                lock (_udpServerLock)
                {
                    _udpServer.OnDataHandler -= udpServer_OnDataHandler;
                    _udpServer.Dispose();
                    _udpServer = null;
                }
        }
    }

    /// <summary>
    /// Passes the affected device to OnKnxIpDeviceFound and OnKnxIpDeviceRemoved handlers.
    /// </summary>
    public class KnxDiscoveryEventArgs : EventArgs
    {
        public KnxDiscoveryEventArgs(KnxIpDevice device)
        {
            Device = device;
        }

        public KnxIpDevice Device { get; private set; }
    }
}

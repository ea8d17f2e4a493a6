using System;
using System.Linq;
using SdaClientProtocolProxies.KnxIp;

namespace SdaClientProtocolProxies.ProxyHandlers
{
    /// <summary>
    /// Exposes the KNX IP devices behind the tunnel to ETS-style clients: the remote discovery finds them, each one found
    /// joins Devices and, when publishing is on, gets a local KNX IP proxy; a removed device loses its proxy. Discovery
    /// events reach Devices through the given dispatcher.
    /// </summary>
    public class EtsClientHandler : IDisposable
    {
        private readonly ActiveConnection _connection;
        private readonly Action<string> _addLineToConnectionLog;
        private readonly Action<Action> _dispatch;
        private readonly bool _publishFoundDevices;

        private KnxDiscovery _discovery;

        public EtsClientHandler(ActiveConnection connection, Action<string> addLineToConnectionLog, string exposePrefix,
            bool exposeOnlyOnLocalhost, Action<Action> dispatch, IConnectionNotifications connectionNotifications,
            bool enableOptimisticCommunication, bool publishFoundDevices)
        {
            _connection = connection;
            _addLineToConnectionLog = addLineToConnectionLog;
            _dispatch = dispatch;
            _publishFoundDevices = publishFoundDevices;
            Devices = new KnxIpDeviceList(addLineToConnectionLog, exposePrefix, connectionNotifications, exposeOnlyOnLocalhost,
                () => { }, enableOptimisticCommunication) { Connection = connection };
        }

        public KnxIpDeviceList Devices { get; }

        /// <summary>
        /// Starts the remote discovery; returns null on success or the discovery's error message.
        /// </summary>
        public string DoExpose()
        {
            DoUnexpose();
            _discovery = new KnxDiscovery(_addLineToConnectionLog);
            _discovery.OnKnxIpDeviceFound += (sender, e) => _dispatch(() =>
            {
                Devices.Add(e.Device);
                if (_publishFoundDevices)
                    Devices.SetProxyState(e.Device, true);
            });
            _discovery.OnKnxIpDeviceRemoved += (sender, e) => _dispatch(() =>
            {
                Devices.SetProxyState(e.Device, false);
                Devices.Remove(e.Device);
            });
            return _discovery.Run(_connection, Devices);
        }

        /// <summary>
        /// Stops the discovery and closes every device's proxy.
        /// </summary>
        public void DoUnexpose()
        {
            _discovery?.Dispose();
            _discovery = null;
            foreach (var device in Devices.ToList())
            {
                Devices.SetProxyState(device, false);
            }
            Devices.Clear();
        }

        public void Dispose()
        {
            DoUnexpose();
            Devices.Dispose();
        }
    }
}

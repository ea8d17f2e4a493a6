/*
 * Wraps one remote socket opened through an SdaClient, either a TCP connection to a remote
 * endpoint or a UDP server. Its incoming data is forwarded through a single OnDataHandler event
 * that also reports the Connector-side local port. The constructor opens the socket synchronously
 * and throws if opening fails. Because only exactly TCP or exactly UDP is accepted, each instance
 * holds a single socket. Sending goes over UDP to a given target or over TCP to the connected
 * peer, and Dispose unhooks and releases whichever socket exists.
 */
using System;
using System.Net;
using log4net;
using LibSdaClient;

namespace SdaClientProtocolProxies.KnxIp
{
    public class SdaUdpTcpConnection : IDisposable
    {
        private static readonly ILog Log = LogManager.GetLogger("SdaUdpTcpConnection");

        /// <summary>
        /// sdaConnectorLocalPort is the local port of the socket that received the data.
        /// </summary>
        public delegate void OnData(IPAddress remoteipaddress, ushort remoteport, byte[] data,
            ushort sdaConnectorLocalPort);

        private UdpServer _udpServer;
        private TcpConnection _tcpConnection;

        public SdaUdpTcpConnection(SdaClient sdaClient, Protocol protocol, IPEndPoint remoteEndPoint,
            bool localKnxIpAckOnUdp)
        {
            // Requiring exactly one of the two values makes the two HasFlag branches below
            // mutually exclusive.
            if (protocol != Protocol.Tcp && protocol != Protocol.Udp)
            {
                throw new InvalidOperationException("SdaUdpTcpConnection supports only UDP _OR_ TCP");
            }

            if (protocol.HasFlag(Protocol.Tcp))
            {
                _tcpConnection = new TcpConnection(sdaClient);
                // Opens synchronously with GlobalSettings.SdaTimeout in milliseconds as the limit;
                // a false result becomes an SdaException.
                bool ret = _tcpConnection.OpenSync(
                    remoteEndPoint.Address, (ushort) remoteEndPoint.Port, (uint) GlobalSettings.SdaTimeout.TotalMilliseconds);
                if (!ret)
                {
                    throw new SdaException(string.Format("could not open remote TCP connection to {0}", remoteEndPoint));
                }

                Log.DebugFormat("opened remote TCP socket on Connector endpoint {0}:{1} to {2}",
                    _tcpConnection.LocalAddress, _tcpConnection.LocalPort, remoteEndPoint);
                _tcpConnection.OnDataHandler += OnTcpData;
            }
            if (protocol.HasFlag(Protocol.Udp))
            {
                _udpServer = new UdpServer(sdaClient);
                // KnxIpLocalAckFlag takes the constructor's localKnxIpAckOnUdp. It is set only on
                // the UDP path, so TCP connections ignore that argument.
                _udpServer.KnxIpLocalAckFlag = localKnxIpAckOnUdp;
                // The UDP server is opened with port 0 and no remote address; remoteEndPoint
                // appears only in the log and error messages.
                bool ret = _udpServer.OpenSync(0, (uint) GlobalSettings.SdaTimeout.TotalMilliseconds);
                if (!ret)
                {
                    throw new SdaException(string.Format("could not open remote UDP connection to {0}", remoteEndPoint));
                }

                Log.DebugFormat("opened remote UDP socket on Connector endpoint {0}:{1} to {2}",
                    _udpServer.LocalAddress, _udpServer.LocalPort, remoteEndPoint);
                _udpServer.OnDataHandler += OnUdpData;
            }
        }

        public override string ToString()
        {
            return string.Format("SDA {0} socket on Connector port {1}", IsUdp ? "UDP" : "TCP", LocalPort);
        }

        public bool IsUdp { get { return _udpServer != null; } }

        private void OnTcpData(byte[] data)
        {
            Log.DebugFormat("receiving TCP bytes #{0} from {1}:{2}", data.Length, _tcpConnection.RemoteAddress,
                _tcpConnection.RemotePort);
            OnOnDataHandler(_tcpConnection.RemoteAddress, _tcpConnection.RemotePort, data);
        }

        private void OnUdpData(IPAddress remoteipaddress, ushort remoteport, byte[] data)
        {
            Log.DebugFormat("receiving UDP bytes #{0} from {1}:{2}", data.Length, remoteipaddress, remoteport);
            OnOnDataHandler(remoteipaddress, remoteport, data);
        }

        public event OnData OnDataHandler;

        protected virtual void OnOnDataHandler(IPAddress remoteipaddress, ushort remoteport, byte[] data)
        {
            // Copying the event to a local first keeps a concurrent unsubscribe from clearing it
            // between the null check and the call.
            OnData handler = OnDataHandler;
            if (handler != null) handler(remoteipaddress, remoteport, data, (ushort) (_tcpConnection != null ? _tcpConnection.LocalPort : _udpServer != null ? _udpServer.LocalPort : 0));
        }

        public IPAddress LocalAddress
        {
            // Prefers the UDP server when present, otherwise reads the TCP connection.
            get { return _udpServer == null ? _tcpConnection.LocalAddress : _udpServer.LocalAddress; }
        }

        public ushort LocalPort
        {
            get { return _udpServer == null ? _tcpConnection.LocalPort : _udpServer.LocalPort; }
        }

        public void SendToAsync(IPAddress targetAddress, ushort targetPort, byte[] data)
        {
            // For TCP the target address and port are ignored; data always goes to the peer the
            // connection was opened to.
            if (_tcpConnection == null)
            {
                Log.DebugFormat("sending UDP bytes #{0} to {1}:{2} ({3})", data.Length, targetAddress, targetPort, _udpServer.LocalPort);
                _udpServer.SendToAsync(targetAddress, targetPort, data);
            }
            else
            {
                Log.DebugFormat("sending TCP bytes #{0} to {1}:{2}", data.Length, _tcpConnection.RemoteAddress,
                    _tcpConnection.RemotePort);
                _tcpConnection.SendAsync(data);
            }
        }

        public void Dispose()
        {
            // Each handler is removed before its socket is disposed and the field cleared, so a
            // second Dispose call does nothing.
            if (_udpServer != null)
            {
                Log.DebugFormat("closing remote UDP socket on Connector endpoint {0}:{1}", _udpServer.LocalAddress,
                    _udpServer.LocalPort);
                _udpServer.OnDataHandler -= OnUdpData;
                _udpServer.Dispose();
                _udpServer = null;
            }
            if (_tcpConnection != null)
            {
                Log.DebugFormat("closing remote TCP socket on Connector endpoint {0}:{1}",
                    _tcpConnection.LocalAddress,
                    _tcpConnection.LocalPort);
                _tcpConnection.OnDataHandler -= OnTcpData;
                _tcpConnection.Dispose();
                _tcpConnection = null;
            }
        }
    }
}

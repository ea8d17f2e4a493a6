/*
 * Wraps one local socket on the proxy side: either a UDP socket bound to a given endpoint or an
 * already accepted TcpClient, with send and receive methods for each kind. Receive blocks for one
 * datagram or one stream read. On failure, closure or a missing socket it returns an empty array
 * instead, so callers can loop on it until Close. Socket fields are volatile and copied into
 * locals before use, because Close may clear them while Receive is running. Releasing a held TCP
 * client raises OnTcpClientClosed.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using log4net;

namespace SdaClientProtocolProxies.KnxIp
{
    public class UdpTcpServer : IDisposable
    {
        private volatile TcpClient _tcpClient;
        private volatile NetworkStream _tcpStream;
        private volatile UdpClient _udpClient;
        private readonly IPEndPoint _localEndPoint;
        private bool _isClosed;
        private readonly Protocol _protocol;
        private readonly uint _id;
        private readonly IPEndPoint _localClientTcpEndpoint;
        private static readonly ILog Log = LogManager.GetLogger("UdpTcpServer");
        /// <summary>
        /// Shared empty result that Receive returns for every no-data case.
        /// </summary>
        private static readonly byte[] ZeroByteArray = new byte[0];
        /// <summary>
        /// Each instance takes the next value as its id, which appears in ToString.
        /// </summary>
        private static uint _idCounter = 0U;

        public UdpTcpServer(IPEndPoint endpoint, Protocol protocol = Protocol.Udp)
        {
            _id = ++_idCounter;
            _isClosed = false;
            _localEndPoint = new IPEndPoint(endpoint.Address, endpoint.Port);
            if (protocol.HasFlag(Protocol.Udp))
            {
                _protocol = Protocol.Udp;
                _udpClient = new UdpClient(endpoint);
                // When the requested port is 0 the OS assigns one. Example: asking for port 0 and
                // being bound to 50123 makes LocalEndPoint report 50123 rather than 0.
                if (_localEndPoint.Port != ((IPEndPoint) _udpClient.Client.LocalEndPoint).Port)
                {
                    var endpoint2 = (IPEndPoint) _udpClient.Client.LocalEndPoint;
                    _localEndPoint = new IPEndPoint(endpoint2.Address, endpoint2.Port);
                }
            }
            else
                throw new NotSupportedException("creating non-UDP server not allowed w/o TcpClient");
        }

        public UdpTcpServer(TcpClient tcpClient)
        {
            _id = ++_idCounter;
            _tcpClient = tcpClient ?? throw new ArgumentNullException("tcpClient");
            _protocol = Protocol.Tcp;
            _isClosed = false;
            // _localEndPoint holds the accepted socket's local side and _localClientTcpEndpoint
            // its remote side, the peer; both are passed to OnTcpClientClosed.
            _localEndPoint = (IPEndPoint) tcpClient.Client.LocalEndPoint;
            _tcpClient = tcpClient;
            _tcpStream = _tcpClient.GetStream();
            // Reads block for at most 10 seconds. A timeout surfaces from NetworkStream.Read as an
            // IOException, which Receive turns into an empty result.
            _tcpClient.ReceiveTimeout = 10000;
            _tcpStream.ReadTimeout = 10000;
            _localClientTcpEndpoint = (IPEndPoint) _tcpClient.Client.RemoteEndPoint;
        }

        public override string ToString()
        {
            return $"#{_id}/{(IsUdpConnection ? "UDP" : "TCP")} on {_localEndPoint}";
        }

        public event Action<IPEndPoint, IPEndPoint> OnTcpClientClosed;

        public void ClientDisconnected()
        {
            CloseTcpClient();
        }

        private void CloseTcpClient()
        {
            // Marking the server closed first keeps a later Receive, which then takes the UDP
            // branch, from logging its unexpected-call message.
            _isClosed = true;
            if (_tcpStream != null)
            {
                _tcpStream.Dispose();
                _tcpStream = null;
            }
            if (_tcpClient != null)
            {
                _tcpClient.Close();
                _tcpClient.Dispose();
                _tcpClient = null;
                // The event fires only for TCP instances and only while a client was still held,
                // since the field is cleared just before.
                if (!IsUdpConnection)
                    OnTcpClientClosed?.Invoke(_localEndPoint, _localClientTcpEndpoint);
            }
        }

        /// <summary>
        /// Returns a copy, so callers cannot change the stored endpoint through it.
        /// </summary>
        public IPEndPoint LocalEndPoint { get { return new IPEndPoint(_localEndPoint.Address, _localEndPoint.Port); } }

        public bool IsUdpConnection { get { return _protocol == Protocol.Udp; } }

        public IPEndPoint TcpClientEndpoint { get { return _localClientTcpEndpoint; } }

        public void SendUdp(byte[] data, int bytes, IPEndPoint endpoint)
        {
            // A call on the wrong kind of server is logged as fatal and the data dropped, rather
            // than thrown.
            if (IsUdpConnection)
            {
                Log.DebugFormat("sending {0} bytes local from {1} to {2}", bytes, LocalEndPoint.Port, endpoint);
                _udpClient.Send(data, bytes, endpoint);
            }
            else
                Log.FatalFormat("calling Send with endpoint info for TCP connection on {0}", LocalEndPoint);
        }

        public void SendTcp(byte[] data, int bytes)
        {
            if (IsUdpConnection)
                Log.FatalFormat("calling Send without endpoint info for UDP connection on {0}", LocalEndPoint);
            else
            {
                // Local copy so a concurrent close cannot clear the stream between the check and
                // the write.
                NetworkStream stream = _tcpStream;
                if (stream != null)
                    stream.Write(data, 0, bytes);
                else
                    Log.ErrorFormat("failed to send TCP data as local connection to {0} already closed", LocalEndPoint);
            }
        }

        public byte[] Receive(ref IPEndPoint sender, out Protocol protocol)
        {
            // The kind is decided by whether a TcpClient is still held. Once a TCP client has been
            // closed, later calls take the UDP branch and return an empty array.
            protocol = _tcpClient == null ? Protocol.Udp : Protocol.Tcp;
            try
            {
                if (protocol == Protocol.Tcp)
                {
                    NetworkStream stream = _tcpStream;
                    // A stream whose client already reports disconnected is closed here and
                    // treated as having no data.
                    if (stream != null && !_tcpClient.Connected)
                    {
                        Log.ErrorFormat("disconnecting TCP client {0} as remote disconnected", _tcpClient.Client.LocalEndPoint);
                        stream = null;
                        ClientDisconnected();
                    }
                    if (stream == null)
                    {
                        return ZeroByteArray;
                    }
                    Log.DebugFormat("call to Receive reading TCP {0} from remote endpoint {1}", LocalEndPoint, _localClientTcpEndpoint);
                    protocol = Protocol.Tcp;
                    var data = new byte[1000];
                    try
                    {
                        TcpClient tcpClient = _tcpClient;
                        if (tcpClient != null)
                        {
                            sender = (IPEndPoint)tcpClient.Client.RemoteEndPoint;
                            var clientEndpoint = tcpClient.Client.LocalEndPoint;
                            if (stream != null)
                            {
                                // Returns what one Read delivers, up to 1000 bytes, trimmed to the
                                // count read. A read of 0 means the peer closed the stream, so the
                                // client is disconnected and an empty array returned.
                                int i = stream.Read(data, 0, data.Length);
                                if (i > 0)
                                {
                                    Array.Resize(ref data, i);
                                    return data;
                                }
                                Log.InfoFormat("TCP client {0} closed", clientEndpoint);
                                ClientDisconnected();
                            }
                        }
                    }
                    catch (IOException)
                    {
                        return ZeroByteArray;
                    }
                }
                else
                {
                    UdpClient udpClient = _udpClient;
                    if (udpClient != null)
                    {
                        Log.DebugFormat("call to Receive reading via UDP local {0}", LocalEndPoint);
                        try
                        {
                            // Blocks until a datagram arrives and fills sender with its source.
                            // Closing the socket in Close ends the wait with an exception that the
                            // handlers here or below absorb.
                            return udpClient.Receive(ref sender);
                        }
                        catch (IOException)
                        {
                            return ZeroByteArray;
                        }
                        catch (SocketException)
                        {
                            return ZeroByteArray;
                        }
                    }
                    if (!_isClosed)
                    {
                        Log.Fatal("unexpected receive call");
                    }
                }
            }
            catch (NullReferenceException)
            {
                // ignore (race condition with close call)
            }
            catch (ObjectDisposedException)
            {
                // socket already closed by server, ignore
            }
            return ZeroByteArray;
        }

        public void Close()
        {
            _isClosed = true;
            // UDP is closed first, then any TCP client through ClientDisconnected, so
            // OnTcpClientClosed still fires. Repeated calls find the fields null and do nothing.
            if (_udpClient != null)
            {
                _udpClient.Close();
                _udpClient.Dispose();
                _udpClient = null;
            }
            if (_tcpClient != null)
            {
                ClientDisconnected();
            }
        }

        public void Dispose()
        {
            Close();
        }
    }
}

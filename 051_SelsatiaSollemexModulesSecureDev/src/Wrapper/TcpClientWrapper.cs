/*
 * Wraps one System.Net.Sockets.TcpClient behind ITcpClient, so code can depend on the interface
 * instead of on the socket class. Each constructor creates the client with the matching TcpClient
 * overload. Every property and method passes directly through to it, so connection, timeout and
 * exception behavior are those of TcpClient. The usual order is to construct, connect, call
 * GetStream for reading and writing, and finally call Close or Dispose.
 */
using Selsatia.Sollemex.Modules.SecureDeviceAccess.Interface;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace Selsatia.Sollemex.Modules.SecureDeviceAccess.Wrapper
{
    public class TcpClientWrapper : ITcpClient
    {
        /// <summary>
        /// Created once per wrapper and never replaced. All members act on it.
        /// </summary>
        private readonly TcpClient tcpClient;

        public TcpClientWrapper()
        {
            tcpClient = new TcpClient();
        }

        /// <summary>
        /// Limits the client to one address family, IPv4 or IPv6. TcpClient rejects any other
        /// family with an exception.
        /// </summary>
        public TcpClientWrapper(AddressFamily family)
        {
            tcpClient = new TcpClient(family);
        }

        /// <summary>
        /// Binds the local side to localEP before any connection is made.
        /// </summary>
        public TcpClientWrapper(IPEndPoint localEP)
        {
            tcpClient = new TcpClient(localEP);
        }

        /// <summary>
        /// Resolves hostname and connects synchronously during construction. Either the wrapper is
        /// already connected when the constructor returns, or the constructor throws.
        /// </summary>
        public TcpClientWrapper(string hostname, int port)
        {
            tcpClient = new TcpClient(hostname, port);
        }

        /// <summary>
        /// Number of bytes already received and waiting to be read.
        /// </summary>
        public int Available => tcpClient.Available;

        public bool Connected => tcpClient.Connected;

        /// <summary>
        /// Setting Client replaces the underlying socket that the other members use.
        /// </summary>
        public Socket Client 
        { 
            get => tcpClient.Client; 
            set => tcpClient.Client = value;
        }

        public bool ExclusiveAddressUse 
        {
            get => tcpClient.ExclusiveAddressUse;
            set => tcpClient.ExclusiveAddressUse = value;
        }

        public int ReceiveBufferSize 
        { 
            get => tcpClient.ReceiveBufferSize;
            set => tcpClient.ReceiveBufferSize = value;
        }

        public int SendBufferSize 
        { 
            get => tcpClient.SendBufferSize;
            set => tcpClient.SendBufferSize = value;
        }

        /// <summary>
        /// Timeouts are in milliseconds. A value of 0 means no timeout for synchronous sends and
        /// receives.
        /// </summary>
        public int ReceiveTimeout 
        { 
            get => tcpClient.ReceiveTimeout;
            set => tcpClient.ReceiveTimeout = value;
        }

        public int SendTimeout 
        { 
            get => tcpClient.SendTimeout;
            set => tcpClient.SendTimeout = value;
        }

        public LingerOption LingerState 
        { 
            get => tcpClient.LingerState;
            set => tcpClient.LingerState = value;
        }

        /// <summary>
        /// Setting this to true turns off Nagle's algorithm, so small writes are sent without
        /// waiting to be combined.
        /// </summary>
        public bool NoDelay 
        { 
            get => tcpClient.NoDelay;
            set => tcpClient.NoDelay = value;
        }

        public void Connect(string hostname, int port)
        {
            tcpClient.Connect(hostname, port);
        }

        public void Connect(IPAddress address, int port)
        {
            tcpClient.Connect(address, port);
        }

        public void Connect(IPEndPoint remoteEP)
        {
            tcpClient.Connect(remoteEP);
        }

        /// <summary>
        /// Tries the addresses in turn until one of them accepts the connection.
        /// </summary>
        public void Connect(IPAddress[] ipAddresses, int port)
        {
            tcpClient.Connect(ipAddresses, port);
        }

        /// <summary>
        /// Each BeginConnect must be finished with EndConnect on this wrapper. EndConnect rethrows
        /// any connection failure.
        /// </summary>
        public System.IAsyncResult BeginConnect(string host, int port, System.AsyncCallback requestCallback, object state)
        {
            return tcpClient.BeginConnect(host, port, requestCallback, state);
        }

        public System.IAsyncResult BeginConnect(IPAddress address, int port, System.AsyncCallback requestCallback, object state)
        {
            return tcpClient.BeginConnect(address, port, requestCallback, state);
        }

        public System.IAsyncResult BeginConnect(IPAddress[] addresses, int port, System.AsyncCallback requestCallback, object state)
        {
            return tcpClient.BeginConnect(addresses, port, requestCallback, state);
        }

        public void EndConnect(System.IAsyncResult asyncResult)
        {
            tcpClient.EndConnect(asyncResult);
        }

        public Task ConnectAsync(IPAddress address, int port)
        {
            return tcpClient.ConnectAsync(address, port);
        }

        public Task ConnectAsync(string host, int port)
        {
            return tcpClient.ConnectAsync(host, port);
        }

        public Task ConnectAsync(IPAddress[] addresses, int port)
        {
            return tcpClient.ConnectAsync(addresses, port);
        }

        /// <summary>
        /// Only valid after a connection is established; TcpClient throws otherwise.
        /// </summary>
        public NetworkStream GetStream()
        {
            return tcpClient.GetStream();
        }

        /// <summary>
        /// Close and Dispose both release the client and its socket.
        /// </summary>
        public void Close()
        {
            tcpClient.Close();
        }

        public void Dispose()
        {
            tcpClient.Dispose();
        }
    }
}

/*
 * Declares the same members as the .NET TcpClient class: connection state, socket options,
 * synchronous, Begin/End and Task-based connects, stream access and closing. Code written against
 * this interface can therefore use any TcpClient-shaped implementation.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace Selsatia.Sollemex.Modules.SecureDeviceAccess.Interface
{
    /// <summary>
    /// Wrapper interface for Selsatia TCP client functionality provided by the
    /// Selsatia library LibSdaClient.
    /// </summary>
    public interface ITcpClient : IDisposable
    {
        int Available { get; }

        bool Connected { get; }

        Socket Client { get; set; }

        bool ExclusiveAddressUse { get; set; }

        int ReceiveBufferSize { get; set; }

        int SendBufferSize { get; set; }

        int ReceiveTimeout { get; set; }

        int SendTimeout { get; set; }

        LingerOption LingerState { get; set; }

        bool NoDelay { get; set; }

        void Connect(string hostname, int port);

        void Connect(IPAddress address, int port);

        void Connect(IPEndPoint remoteEP);

        void Connect(IPAddress[] ipAddresses, int port);

        IAsyncResult BeginConnect(string host, int port, AsyncCallback requestCallback, object state);

        IAsyncResult BeginConnect(IPAddress address, int port, AsyncCallback requestCallback, object state);

        IAsyncResult BeginConnect(IPAddress[] addresses, int port, AsyncCallback requestCallback, object state);

        /// <summary>
        /// Completes a connect started by one of the BeginConnect overloads and takes the
        /// IAsyncResult that call returned.
        /// </summary>
        void EndConnect(IAsyncResult asyncResult);

        Task ConnectAsync(IPAddress address, int port);

        Task ConnectAsync(string host, int port);

        Task ConnectAsync(IPAddress[] addresses, int port);

        NetworkStream GetStream();

        void Close();

        /// <summary>
        /// Dispose is declared here and also inherited from IDisposable, so one public Dispose
        /// method satisfies both.
        /// </summary>
        void Dispose();
    }
}

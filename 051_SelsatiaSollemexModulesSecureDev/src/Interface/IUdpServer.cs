using System.Net;
using System.Net.Sockets;

namespace Selsatia.Sollemex.Modules.SecureDeviceAccess.Interface
{
    /// <summary>
    /// Wrapper interface for Selsatia-specific UDP server functionality provided by the
    /// Selsatia library LibSdaClient.
    /// </summary>
    public interface IUdpServer
    {
        IPAddress LocalAddress { get; }

        ushort LocalPort { get; }
        
        bool KnxIpLocalAckFlag { get; }

        bool CloseSync(uint timeout);

        /// <summary>
        /// The local address overload binds to a specific address. The port-only overload is used
        /// with 0 to get an ephemeral port, and both return false on failure.
        /// </summary>
        bool OpenSync(IPAddress localAddress, ushort port, uint timeout);

        bool OpenSync(ushort port, uint timeout);

        bool SendToAsync(IPAddress remoteIpAddress, ushort remotePort, byte[] data);

        /// <summary>
        /// The timeout is given in milliseconds, as with the 10000u passed by callers.
        /// </summary>
        bool SendToSync(IPAddress remoteIpAddress, ushort remotePort, byte[] data, uint timeout);

        void Dispose();
    }
}

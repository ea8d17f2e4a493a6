/*
 * Contract for a client that is set up with Init from a service id and XML configuration, connects
 * with optional user, password and a timeout defaulting to 10000, and then creates a UDP socket
 * and TCP, service and firmware-update proxies, each proxy call returning an IPEndPoint.
 */
using System.Net;
using Selsatia.Sollemex.Core.Contracts.Device;
using LibSdaClient;

namespace Selsatia.Sollemex.Modules.SecureDeviceAccess.Service
{
    public interface ISdaApiClient
    {
        string ServiceId { get; }
        string CredentialsAsBase64 { get; }
        
        void Init(string serviceid, string configurationAsXml);
        bool Connect(string serviceId, out string resultMessage, string user = null, string password = null, uint timeout = 10000U);
        UdpServer CreateUdpSocket();
        IPEndPoint CreateTcpProxy(IGdsApiUri uri);
        IPEndPoint CreateServiceProxy(IPAddress deviceAddress);
        IPEndPoint CreateFirmwareUpdateProxy(IPAddress deviceAddress);
        void EnableKnx();
    }
}

/*
 * Adapts three types from the SDA client libraries to the module's interfaces: a TCP proxy,
 * read-only service information and a UDP server. TcpProxyWrapper and UdpServerWrapper take an
 * ISdaClient and unwrap it to the underlying LibSdaClient.SdaClient, so both work only with
 * clients created as SdaClientWrapper. ServiceInfoWrapper holds a ServiceInfo that its creator
 * assigns after construction, and it passes each property through to that object.
 */
using Selsatia.Sollemex.Modules.SecureDeviceAccess.Interface;
using LibSdaClient;
using SdaClientProtocolProxies;
using SdaClientProtocolProxies.Settings;
using SdaClientProtocolProxies.TcpUdpProxies;
using System;
using System.Net;

namespace Selsatia.Sollemex.Modules.SecureDeviceAccess.Wrapper
{
    public class TcpProxyWrapper : ITcpProxy
    {
        /// <summary>
        /// Proxy created in the constructor. All members pass through to it.
        /// </summary>
        private readonly TcpProxy tcpProxy;

        /// <summary>
        /// Always uses the default TCP send options and the fixed string "TCP". The log callback
        /// and the notification sink are handed to the proxy unchanged.
        /// </summary>
        public TcpProxyWrapper(TcpProxySetting setting, Action<string> addLineToLogWindow, IConnectionNotifications connectionNotifications)
        {
            tcpProxy = new TcpProxy(setting, addLineToLogWindow, connectionNotifications, TcpConnectionSendOptions.Default, "TCP");
        }

        public IPEndPoint LocalEndpoint => tcpProxy.LocalEndpoint;

        public uint LocalPort => tcpProxy.LocalPort;

        public string RemoteEndpointInfo => tcpProxy.RemoteEndpointInfo;

        public string RemoteIpOrDns => tcpProxy.RemoteIpOrDns;

        public uint RemotePort => tcpProxy.RemotePort;

        public void Dispose()
        {
            tcpProxy.Dispose();
        }

        /// <summary>
        /// client must be an SdaClientWrapper, otherwise the cast throws InvalidCastException.
        /// performPortCheck and localIpAddress are passed through, with defaults of true and null.
        /// </summary>
        public void Start(ISdaClient client, bool performPortCheck = true, IPAddress localIpAddress = null)
        {
            tcpProxy.Start(((SdaClientWrapper)client).GetSdaClient(), performPortCheck, localIpAddress);
        }
    }

    /// <summary>
    /// Wrapper for the ServiceInfo class from LibSdaClient
    /// </summary>
    public class ServiceInfoWrapper : IServiceInfo
    {
        /// <summary>
        /// Assigned after construction and null until then. SdaClientWrapper fills it in once the
        /// library call returns.
        /// </summary>
        public ServiceInfo ServiceInfo { get; set; }
        /// <summary>
        /// Name used to classify the service in the Hub interface
        /// </summary>
        public string DisplayName
        {
            get
            {
                // DisplayName is the only property here that tolerates an unset ServiceInfo,
                // returning null. The other properties read ServiceInfo directly and need it to be
                // set.
                return ServiceInfo?.DisplayName;
            }
        }
        /// <summary>
        /// Description of the instance of the service. May be edited in settings
        /// </summary>
        public string Description
        {
            get
            {
                return ServiceInfo.Description;
            }
        }
        /// <summary>
        /// External IP Address of this service
        /// </summary>
        public string ExternalIpAddress
        {
            get
            {
                return ServiceInfo.ExternalIpAddress;
            }
        }
        /// <summary>
        /// Local IP Address of this service
        /// </summary>
        public string LocalIpAddress
        {
            get
            {
                return ServiceInfo.LocalIpAddress;
            }
        }
        /// <summary>
        /// The location of the device
        /// </summary>
        public string Location
        {
            get
            {
                return ServiceInfo.Location;
            }
        }
        /// <summary>
        /// ID of the Service
        /// </summary>
        public string ServiceId
        {
            get
            {
                return ServiceInfo.ServiceId;
            }
        }
        /// <summary>
        /// Version of the Service
        /// </summary>
        public string ServiceVersion
        {
            get
            {
                return ServiceInfo.ServiceVersion;
            }
        }
        /// <summary>
        /// True, if service is online
        /// </summary>
        public bool IsOnline
        {
            get
            {
                return ServiceInfo.IsOnline;
            }
        }
        /// <summary>
        /// Time of the last status change online - offline
        /// </summary>
        public DateTime LastConnectionChange
        {
            get
            {
                return ServiceInfo.LastConnectionChange;
            }
        }
    }

    public class UdpServerWrapper : IUdpServer
    {
        public UdpServerWrapper(ISdaClient client)
        {
            // Same cast rule as TcpProxyWrapper.Start: client must be an SdaClientWrapper. The
            // UdpServer is tied to that client's SdaClient at construction.
            UdpServer = new UdpServer(((SdaClientWrapper)client).GetSdaClient());
        }

        /// <summary>
        /// The public setter lets a caller replace the server. Every member reads whatever value is
        /// current.
        /// </summary>
        public UdpServer UdpServer { get; set; }

        public IPAddress LocalAddress => UdpServer.LocalAddress;

        public ushort LocalPort => UdpServer.LocalPort;

        public bool KnxIpLocalAckFlag => UdpServer.KnxIpLocalAckFlag;

        /// <summary>
        /// The Sync methods wait for up to timeout and report success or failure through the
        /// returned bool.
        /// </summary>
        public bool CloseSync(uint timeout)
        {
            return UdpServer.CloseSync(timeout);
        }

        public bool OpenSync(IPAddress localAddress, ushort port, uint timeout)
        {
            return UdpServer.OpenSync(localAddress, port, timeout);
        }

        /// <summary>
        /// Overload without a local address. Which address gets used is left to UdpServer.
        /// </summary>
        public bool OpenSync(ushort port, uint timeout)
        {
            return UdpServer.OpenSync(port, timeout);
        }

        /// <summary>
        /// Unlike SendToSync, this takes no timeout.
        /// </summary>
        public bool SendToAsync(IPAddress remoteIpAddress, ushort remotePort, byte[] data)
        {
            return UdpServer.SendToAsync(remoteIpAddress, remotePort, data);
        }

        public bool SendToSync(IPAddress remoteIpAddress, ushort remotePort, byte[] data, uint timeout)
        {
            return UdpServer.SendToSync(remoteIpAddress, remotePort, data, timeout);
        }

        /// <summary>
        /// Disposes whichever UdpServer is current when the call is made.
        /// </summary>
        public void Dispose()
        {
            UdpServer.Dispose();
        }
    }
}

using System;
using System.Collections.Generic;
using System.Net;
using System.Xml.Serialization;

namespace SdaClientProtocolProxies.Settings
{
    /// <summary>
    /// One TCP proxy: a local port forwarded to a remote address (IP or DNS name) and port. Local port 0
    /// lets the system choose one.
    /// </summary>
    [Serializable]
    public class TcpProxySetting
    {
        public TcpProxySetting()
        {
        }

        public TcpProxySetting(IPAddress remoteIp, uint remotePort, uint localPort)
        {
            RemoteIpOrDns = remoteIp.ToString();
            RemotePort = remotePort;
            LocalPort = localPort;
        }

        public string RemoteIpOrDns { get; set; }

        public uint RemotePort { get; set; }

        public uint LocalPort { get; set; }

        public string Comment { get; set; }

        [XmlIgnore]
        public string ConnectionErrorInfo { get; set; }

        public override string ToString()
        {
            return $"local port {LocalPort} to {RemoteIpOrDns}:{RemotePort}";
        }
    }

    [Serializable]
    public class TcpProxySettings
    {
        public List<TcpProxySetting> TcpProxyList { get; set; } = new List<TcpProxySetting>();
    }
}

using System;

namespace SdaClientProtocolProxies.Settings
{
    /// <summary>
    /// The local port each published KNX/IP server (MAC address and port) got, so it gets it again.
    /// </summary>
    [Serializable]
    public class KnxIpProxySettings
    {
        public KnxServer2LocalPort[] KnxServerMapping { get; set; } = new KnxServer2LocalPort[0];
    }

    [Serializable]
    public class KnxServer2LocalPort
    {
        public KnxServerId KnxServer { get; set; }

        public uint LocalIpPort { get; set; }
    }
}

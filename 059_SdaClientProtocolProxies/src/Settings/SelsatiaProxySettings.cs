using System;

namespace SdaClientProtocolProxies.Settings
{
    /// <summary>
    /// The home server's address in the remote network and the ports of its expert and Eiblib/IP
    /// proxies.
    /// </summary>
    [Serializable]
    public class SelsatiaProxySettings
    {
        public string RemoteHomeServerAddress { get; set; }

        public bool EnableExpert { get; set; } = GlobalSettings.EnableSelsatiaFeaturesByDefault;

        public uint RemoteExpertPort { get; set; }

        public uint LocalExpertPort { get; set; }

        public bool EnableEiblib { get; set; } = GlobalSettings.EnableSelsatiaFeaturesByDefault;

        public uint RemoteEiblibConfigPort { get; set; }

        public uint LocalEiblibConfigPort { get; set; }

        public uint RemoteEiblibReadPort { get; set; }

        public uint LocalEiblibReadPort { get; set; }

        public uint RemoteEiblibWritePort { get; set; }

        public uint LocalEiblibWritePort { get; set; }
    }
}

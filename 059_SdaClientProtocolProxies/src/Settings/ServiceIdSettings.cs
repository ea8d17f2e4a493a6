using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace SdaClientProtocolProxies.Settings
{
    /// <summary>
    /// The proxy settings of one service, stored as an XML file named by the service id in
    /// <see cref="SettingsDirectory"/> and cached once read.
    /// </summary>
    [Serializable]
    public class ServiceIdSettings
    {
        private static readonly Dictionary<string, ServiceIdSettings> Cache = new Dictionary<string, ServiceIdSettings>();
        private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(ServiceIdSettings));
        private string _path;

        public static string SettingsDirectory { get; set; } = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "SdaClientProtocolProxies");

        public KnxIpProxySettings KnxIpSettings { get; set; } = new KnxIpProxySettings();

        public TcpProxySettings TcpSettings { get; set; } = new TcpProxySettings();

        public SelsatiaProxySettings SelsatiaSettings { get; set; } = new SelsatiaProxySettings();

        public static ServiceIdSettings GetSettingsWithCache(ServiceId id)
        {
            var path = Path.Combine(SettingsDirectory, id.Id + ".xml");
            lock (Cache)
            {
                if (!Cache.TryGetValue(path, out var settings))
                {
                    if (File.Exists(path))
                    {
                        using (var stream = File.OpenRead(path))
                        {
                            settings = (ServiceIdSettings)Serializer.Deserialize(stream);
                        }
                    }
                    else
                    {
                        settings = new ServiceIdSettings();
                    }
                    settings._path = path;
                    Cache[path] = settings;
                }
                return settings;
            }
        }

        public void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(_path));
            using (var stream = File.Create(_path))
            {
                Serializer.Serialize(stream, this);
            }
        }
    }
}

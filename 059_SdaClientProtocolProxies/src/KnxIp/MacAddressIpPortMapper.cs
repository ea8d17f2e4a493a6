/*
 * Keeps a map from a KNX server, identified by a MAC address plus configuration port, to a local
 * IP port, loaded from and saved to the per-service settings. GetMap builds it from the stored
 * mapping. AddOrUpdate writes the whole map back only when a port actually changes. MaxUsedPort
 * tracks the highest port seen so far.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SdaClientProtocolProxies.KnxIp.KnxIpMessages;
using SdaClientProtocolProxies.Settings;

namespace SdaClientProtocolProxies.KnxIp
{
    public class MacAddressIpPortMapper
    {
        private readonly ServiceId _serviceId;
        /// <summary>
        /// Starts at 34999, so MaxUsedPort never reports less than that, even with an empty map.
        /// </summary>
        private uint _maxUsedPort = 34999;

        public MacAddressIpPortMapper(ServiceId id)
        {
            _serviceId = id;
            Map = new SortedDictionary<KnxServerId, uint>();
        }

        private SortedDictionary<KnxServerId, uint> Map { get; set; }

        public uint MaxUsedPort { get { return _maxUsedPort; } }

        public static MacAddressIpPortMapper GetMap(ServiceId id)
        {
            try
            {
                var map = new MacAddressIpPortMapper(id);
                foreach (
                    KnxServer2LocalPort element in
                        ServiceIdSettings.GetSettingsWithCache(id).KnxIpSettings.KnxServerMapping)
                {
                    // SortedDictionary.Add throws on a duplicate server entry in the settings; the
                    // catch below logs the message and rethrows.
                    map.Map.Add(element.KnxServer, element.LocalIpPort);
                    map._maxUsedPort = Math.Max(map._maxUsedPort, element.LocalIpPort);
                }
                return map;
            }
            catch (Exception e)
            {
                GlobalSettings.Logger.FatalFormat(e.Message);
                throw;
            }
        }

        public void Add(MacAddress address, uint knxipConfigPort, uint ipPort)
        {
            _maxUsedPort = Math.Max(_maxUsedPort, ipPort);
            Map.Add(new KnxServerId {MacAddress = address, ConfigIpPort = knxipConfigPort}, ipPort);
        }


        internal static void Save(MacAddressIpPortMapper map)
        {
            ServiceIdSettings settings = ServiceIdSettings.GetSettingsWithCache(map._serviceId);
            settings.KnxIpSettings.KnxServerMapping = map.Map.Select(e => new KnxServer2LocalPort
            {
                LocalIpPort = e.Value,
                KnxServer = e.Key
            }).ToArray();
            settings.Save();
        }

        public uint TryGetValue(KnxServerId serverId)
        {
            uint o;
            if (Map.TryGetValue(serverId, out o))
                return o;
            // 0 stands for no entry. AddOrUpdate compares against it, so a new server always
            // counts as a change unless its port is 0.
            return 0;
        }

        public void AddOrUpdate(KnxServerId serverId, ushort ipPort)
        {
            // Example: stored 35001 and new 35001 gives no save. Stored 35001 and new 35002, or no
            // entry and new 35002, saves the whole map.
            bool update = TryGetValue(serverId) != ipPort;
            _maxUsedPort = Math.Max(_maxUsedPort, ipPort);
            Map[serverId] = ipPort;
            if (update)
                Save(this);
        }
    }
}

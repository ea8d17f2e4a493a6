/*
 * Resolves the zone that belongs to an alarm channel. A channel qualifies only if its type urn is
 * in the whitelist and its logical name is a key of the name table. The table turns the channel's
 * logical name into a zone logical name, and the zone service is then searched for the zone with
 * that name. Channels that fail either check get null.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
using System.Collections.Generic;
using System.Linq;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Provider
{
    /// <summary>
    /// This mate handles the association between the Sollemex SecurityAreas and the
    /// alarm channels.
    /// </summary>
    public class Channel2ZoneMateProvider : IChannel2ZoneMateProvider
    {
        #region Private Fields

        private readonly IZoneService zoneService;

        private readonly IEnumerable<string> channelTypeUrnWhiteList = new List<string>
        {
            "de.selsatia.schema.channels.Alarm.SecurityAreaUI"
        };

        /// <summary>
        /// Maps channel names to zone names. For example, channel "Security-Area-UI-2" is looked up
        /// as zone "SecurityArea2".
        /// </summary>
        private readonly Dictionary<string, string> logicalNameMapping = new Dictionary<string, string>
        {
            {"Security-Area-UI-1", "SecurityArea1"},
            {"Security-Area-UI-2", "SecurityArea2"},
            {"Security-Area-UI-3", "SecurityArea3"},
            {"Security-Area-UI-4", "SecurityArea4"}
        };

        #endregion Private Fields

        #region c'tor

        public Channel2ZoneMateProvider(IZoneService zoneService)
        {
            this.zoneService = zoneService;
        }

        #endregion c'tor

        #region Public Methods

        public IZoneModel GetMate(IChannelModel channel)
        {
            // The ContainsKey check also keeps the indexer below from throwing for names that are
            // not in the table.
            if (channelTypeUrnWhiteList.Contains(channel.TypeUrn) && logicalNameMapping.ContainsKey(channel.LogicalName))
            {
                return zoneService.GetZoneBy<IZoneModel>(zone =>
                     zone.LogicalName.Equals(logicalNameMapping[channel.LogicalName]));
            }
            return null;
        }

        #endregion Public Methods
    }
}

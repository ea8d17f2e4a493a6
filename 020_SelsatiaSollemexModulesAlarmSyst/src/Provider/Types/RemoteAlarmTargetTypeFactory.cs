/*
 * Looks up fixed metadata for each remote alarm target type: a sort position and a string history
 * key. Both public methods read the same static table, so a new target type needs a row here as
 * well.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Types;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Provider.Types
{
    public static class RemoteAlarmTargetTypeFactory
    {
        /// <summary>
        /// One row of the table; both values are set once in the initializer and are only read
        /// afterwards.
        /// </summary>
        private class RemoteAlarmTargetTypeMetaData
        {
            internal int SortOrder { get; set; }

            internal string HistoryKey { get; set; }
        }

        /// <summary>
        /// Sort order does not follow declaration order: CmsNoAlternative sorts third, at 2, between GsmSms and
        /// CmsIp. Any type missing from this table makes both getters throw KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<RemoteAlarmTargetType, RemoteAlarmTargetTypeMetaData> TargetDictionary =
            new Dictionary<RemoteAlarmTargetType, RemoteAlarmTargetTypeMetaData>
            {
                { RemoteAlarmTargetType.GsmVoice, new RemoteAlarmTargetTypeMetaData { SortOrder = 0, HistoryKey = "AlarmSystemRuleTargetVoiceName" } },
                { RemoteAlarmTargetType.GsmSms, new RemoteAlarmTargetTypeMetaData { SortOrder = 1, HistoryKey = "AlarmSystemRuleTargetSmsName" } },
                { RemoteAlarmTargetType.CmsIp, new RemoteAlarmTargetTypeMetaData { SortOrder = 3, HistoryKey = "AlarmSystemRuleTargetIpName" } },
                { RemoteAlarmTargetType.CmsPstn, new RemoteAlarmTargetTypeMetaData { SortOrder = 4, HistoryKey = "AlarmSystemRuleTargetPstnName" } },
                { RemoteAlarmTargetType.CmsGsm, new RemoteAlarmTargetTypeMetaData { SortOrder = 5, HistoryKey = "AlarmSystemRuleTargetGsmName" } },
                { RemoteAlarmTargetType.CmsNoAlternative, new RemoteAlarmTargetTypeMetaData { SortOrder = 2, HistoryKey = "AlarmSystemRuleTargetNoAlternativeName" } }
            };

        /// <summary>
        /// Ordering GsmVoice, CmsIp and CmsNoAlternative by this value gives GsmVoice (0), then
        /// CmsNoAlternative (2), then CmsIp (3).
        /// </summary>
        public static int GetSortOrder(RemoteAlarmTargetType remoteAlarmTargetType)
        {
            return RemoteAlarmTargetTypeFactory.TargetDictionary[remoteAlarmTargetType].SortOrder;
        }

        /// <summary>
        /// Returns the key string stored for the type; for example, GsmSms gives
        /// AlarmSystemRuleTargetSmsName.
        /// </summary>
        public static string GetHistoryKey(RemoteAlarmTargetType remoteAlarmTargetType)
        {
            return RemoteAlarmTargetTypeFactory.TargetDictionary[remoteAlarmTargetType].HistoryKey;
        }
    }
}

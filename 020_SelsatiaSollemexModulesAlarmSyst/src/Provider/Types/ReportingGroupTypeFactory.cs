/*
 * Maps each reporting group type to the remote alarm target types it can serve, and answers the
 * reverse question of which group types serve a given target type. Both directions read one static
 * table. The reverse lookup scans the table's keys and drops VDS2465 unless the
 * ShowAs2SecondReleaseFeatures toggle is on. Group types whose list is empty, such as DC03_CID or
 * DC05_SIA, are never returned by the reverse lookup.
 */
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Types;
using Selsatia.Sollemex.Universal.FeatureToggles;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Provider.Types
{
    public class ReportingGroupTypeFactory
    {
        /// <summary>
        /// Holds the target list for one group type.
        /// </summary>
        private class ReportingGroupTypeMetaData
        {
            internal IEnumerable<RemoteAlarmTargetType> RemoteAlarmTargetTypes { get; set; }
        }

        /// <summary>
        /// The same list instance is handed to every caller. CmsGsm and CmsIp each appear under
        /// three group types, while CmsNoAlternative belongs only to Empty and CmsPstn only to
        /// DC05_CID.
        /// </summary>
        private static readonly Dictionary<ReportingGroupType, ReportingGroupTypeMetaData> EventDictionary =
            new Dictionary<ReportingGroupType, ReportingGroupTypeMetaData>
            {
                { ReportingGroupType.Empty, new ReportingGroupTypeMetaData
                    {
                        RemoteAlarmTargetTypes = new[] { RemoteAlarmTargetType.CmsNoAlternative }
                    }
                },
                { ReportingGroupType.VOICE, new ReportingGroupTypeMetaData
                    {
                        RemoteAlarmTargetTypes = new []{ RemoteAlarmTargetType.GsmVoice }
                    }
                },
                { ReportingGroupType.GSM_SMS, new ReportingGroupTypeMetaData
                    {
                        RemoteAlarmTargetTypes = new[] { RemoteAlarmTargetType.GsmSms}
                    }
                },
                { ReportingGroupType.DC03_CID, new ReportingGroupTypeMetaData
                    {
                        RemoteAlarmTargetTypes = Enumerable.Empty<RemoteAlarmTargetType>()
                    }
                },
                { ReportingGroupType.DC05_CID, new ReportingGroupTypeMetaData
                    {
                        RemoteAlarmTargetTypes = new[] { RemoteAlarmTargetType.CmsPstn}
                    }
                },
                { ReportingGroupType.DC05_SIA, new ReportingGroupTypeMetaData
                    {
                        RemoteAlarmTargetTypes = Enumerable.Empty<RemoteAlarmTargetType>()
                    }
                },
                { ReportingGroupType.DC07_CID, new ReportingGroupTypeMetaData
                    {
                        RemoteAlarmTargetTypes = Enumerable.Empty<RemoteAlarmTargetType>()
                    }
                },
                {  ReportingGroupType.DC07_SIA, new ReportingGroupTypeMetaData
                    {
                        RemoteAlarmTargetTypes = Enumerable.Empty<RemoteAlarmTargetType>()
                    }
                },
                {  ReportingGroupType.DC09_CID, new ReportingGroupTypeMetaData
                    {
                        RemoteAlarmTargetTypes = new[] { RemoteAlarmTargetType.CmsGsm, RemoteAlarmTargetType.CmsIp }
                    }
                },
                { ReportingGroupType.DC09_SIA, new ReportingGroupTypeMetaData
                    {
                        RemoteAlarmTargetTypes = new[] { RemoteAlarmTargetType.CmsGsm, RemoteAlarmTargetType.CmsIp }
                    }
                },
                { ReportingGroupType.VDS2465, new ReportingGroupTypeMetaData
                    {
                        RemoteAlarmTargetTypes = new[] { RemoteAlarmTargetType.CmsGsm, RemoteAlarmTargetType.CmsIp }
                    }
                }
            };

        /// <summary>
        /// Throws KeyNotFoundException for a group type that has no row in the table.
        /// </summary>
        public static IEnumerable<RemoteAlarmTargetType> GetRemoteAlarmTargetTypes(ReportingGroupType reportingGroupType)
        {
            return EventDictionary[reportingGroupType].RemoteAlarmTargetTypes;
        }
        
        public static IEnumerable<ReportingGroupType> GetGroupTypesForTargetType(RemoteAlarmTargetType remoteAlarmTargetType)
        {
            // The toggle is read when this method is called, not when the returned sequence is
            // enumerated; the Where filter itself runs lazily on enumeration.
            if (FeatureToggle.Instance["ShowAs2SecondReleaseFeatures"])
            {
                // For example, CmsIp with the toggle on gives DC09_CID, DC09_SIA and VDS2465.
                return EventDictionary.Keys.Where(reportingGroupType => GetRemoteAlarmTargetTypes(reportingGroupType).Contains(remoteAlarmTargetType));
            }

            // With the toggle off, CmsIp gives only DC09_CID and DC09_SIA; GsmVoice still gives
            // VOICE, since the extra condition removes only VDS2465.
            return EventDictionary.Keys.Where(reportingGroupType => GetRemoteAlarmTargetTypes(reportingGroupType).Contains(remoteAlarmTargetType) && reportingGroupType != ReportingGroupType.VDS2465);
        }
    }
}

/*
 * Remote alarm target for the CmsGsm type, holding IP address, ports, an optional alternative
 * address and key, and routine call settings. The constructor sets the target type first, then
 * asks ReportingGroupTypeFactory for the reporting types allowed for that type. It then takes the
 * first of those types as the default, so the target type must be set before either call. Routine
 * calls default to every three days at 10:00.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Types;
using Selsatia.Sollemex.Modules.AlarmSystem.Provider.Types;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Model.Rules
{
    public class RemoteAlarmRuleTargetGsmModel : RemoteAlarmRuleTargetModel, IRemoteAlarmRuleTargetGsmModel
    {
        public RemoteAlarmRuleTargetGsmModel(IIdObject idObject)
            : base(idObject)
        {
            TargetType = RemoteAlarmTargetType.CmsGsm;
            ReportingTypes = ReportingGroupTypeFactory.GetGroupTypesForTargetType(TargetType);
            // First throws if the factory returns no reporting types for this target type.
            ReportingType = ReportingTypes.First();
            RoutineCallInterval = RoutineCallIntervalType.Every3Days;
            // TimeSpan(10, 0, 0) is ten hours, read as 10:00 of the day.
            RoutineCallTime = new TimeSpan(10, 0, 0);
        }

        /// <summary>
        /// Set only in the constructor; ReportingType is meant to be one of these but any value can
        /// be assigned through its setter.
        /// </summary>
        public IEnumerable<ReportingGroupType> ReportingTypes { get; private set; }

        public string IpAddress { get; set; }

        public string Port { get; set; }

        public string AlternativePort { get; set; }

        public bool AlternativeIpAddressActive { get; set; }

        public string AlternativeIpAddress { get; set; }

        /// <summary>
        /// Flag for the key below; nothing in this class links the two, so the key is kept whether
        /// or not the flag is set.
        /// </summary>
        public bool CrypticalKeyActive { get; set; }

        public string CrypticalKey { get; set; }

        public RoutineCallIntervalType RoutineCallInterval { get; set; }

        public TimeSpan RoutineCallTime { get; set; }
    }
}

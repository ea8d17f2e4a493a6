/*
 * Remote alarm target for the CmsIp type, with the same members and defaults as the GSM target.
 * The constructor sets the target type before the reporting-type lookup, which depends on it. It
 * then takes the first allowed reporting type as the default and sets routine calls to every three
 * days at 10:00.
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
    public class RemoteAlarmRuleTargetIpModel : RemoteAlarmRuleTargetModel, IRemoteAlarmRuleTargetIpModel
    {
        public RemoteAlarmRuleTargetIpModel(IIdObject idObject)
            : base(idObject)
        {
            TargetType = RemoteAlarmTargetType.CmsIp;
            ReportingTypes = ReportingGroupTypeFactory.GetGroupTypesForTargetType(TargetType);
            // First throws if no reporting types are returned for CmsIp.
            ReportingType = ReportingTypes.First();
            RoutineCallInterval = RoutineCallIntervalType.Every3Days;
            // Ten hours past midnight, so the default routine call time is 10:00.
            RoutineCallTime = new TimeSpan(10, 0, 0);
        }

        public IEnumerable<ReportingGroupType> ReportingTypes { get; private set; }

        public string IpAddress { get; set; }

        public string Port { get; set; }

        public string AlternativePort { get; set; }

        /// <summary>
        /// Only a flag; the alternative address below is kept regardless of its value.
        /// </summary>
        public bool AlternativeIpAddressActive { get; set; }

        public string AlternativeIpAddress { get; set; }

        public bool CrypticalKeyActive { get; set; }

        public string CrypticalKey { get; set; }

        public RoutineCallIntervalType RoutineCallInterval { get; set; }

        public TimeSpan RoutineCallTime { get; set; }
    }
}

/*
 * Remote alarm target for the CmsPstn type, holding a phone number, an optional alternative number
 * and routine call settings. The constructor sets the target type and then looks up the reporting
 * types allowed for it. It takes the first of those as the default and schedules routine calls
 * every three days at 10:00. The type must be assigned before the lookup, which reads it.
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
    public class RemoteAlarmRuleTargetPstnModel : RemoteAlarmRuleTargetModel, IRemoteAlarmRuleTargetPstnModel
    {
        public RemoteAlarmRuleTargetPstnModel(IIdObject idObject)
            : base(idObject)
        {
            TargetType = RemoteAlarmTargetType.CmsPstn;
            ReportingTypes = ReportingGroupTypeFactory.GetGroupTypesForTargetType(TargetType);
            // First throws if no reporting types exist for CmsPstn.
            ReportingType = ReportingTypes.First();
            RoutineCallInterval = RoutineCallIntervalType.Every3Days;
            RoutineCallTime = new TimeSpan(10, 0, 0);
        }

        public IEnumerable<ReportingGroupType> ReportingTypes { get; private set; }

        public string PhoneNumber { get; set; }

        /// <summary>
        /// Only a flag; the alternative number is stored independently of it.
        /// </summary>
        public bool AlternativePhoneNumberActive { get; set; }

        public string AlternativePhoneNumber { get; set; }

        public RoutineCallIntervalType RoutineCallInterval { get; set; }

        public TimeSpan RoutineCallTime { get; set; }
    }
}

/*
 * Describes a telephone-line target with a primary number, an alternative number switched by a
 * flag, a routine call schedule and a read-only list of reporting types.
 */
using System;
using System.Collections.Generic;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Types;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models
{
    public interface IRemoteAlarmRuleTargetPstnModel : IRemoteAlarmRuleTargetModel
    {
        IEnumerable<ReportingGroupType> ReportingTypes { get; }
        string PhoneNumber { get; set; }
        bool AlternativePhoneNumberActive { get; set; }
        string AlternativePhoneNumber { get; set; }
        RoutineCallIntervalType RoutineCallInterval { get; set; }
        TimeSpan RoutineCallTime { get; set; }
    }
}

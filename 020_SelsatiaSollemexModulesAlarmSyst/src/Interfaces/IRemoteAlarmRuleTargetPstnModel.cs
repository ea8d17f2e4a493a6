/*
 * Contract for a telephone-line rule target: primary and alternative phone number, a read-only set
 * of reporting types, and a routine-call interval and time.
 */
using System;
using System.Collections.Generic;
using Selsatia.Sollemex.Modules.AlarmSystem.Provider.Types;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces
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

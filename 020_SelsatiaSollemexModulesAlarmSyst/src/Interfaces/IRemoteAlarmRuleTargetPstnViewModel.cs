/*
 * Settings of a PSTN reporting target over IRemoteAlarmRuleTargetPstnModel: a reporting group from
 * ReportingTypes, a phone number, an alternative number switched on by a bool, and a routine call
 * interval and time with read-only visibility. It has no IP, port or key members.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces
{
    using System;
    using System.Collections.Generic;
    using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Types;
    using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;

    public interface IRemoteAlarmRuleTargetPstnViewModel : IRemoteAlarmRuleTargetTypedViewModel<IRemoteAlarmRuleTargetPstnModel>
    {
        ReportingGroupType ReportingType { get; set; }
        IEnumerable<ReportingGroupType> ReportingTypes { get; }
        string PhoneNumber { get; set; }
        bool AlternativePhoneNumberActive { get; set; }
        string AlternativePhoneNumber { get; set; }
        RoutineCallIntervalType RoutineCallInterval { get; set; }
        DateTime RoutineCallTime { get; set; }
        bool RoutineCallTimeVisible { get; }
    }
}

/*
 * Editable settings of a GSM reporting target over IRemoteAlarmRuleTargetGsmModel: a reporting
 * group from ReportingTypes, an IP with a settable validity flag, read-only ports, an alternative
 * IP and a key each switched on by a bool, and a routine call schedule. The IP target declares the
 * same members.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces
{
    using System;
    using System.Collections.Generic;
    using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Types;
    using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;

    public interface IRemoteAlarmRuleTargetGsmViewModel : IRemoteAlarmRuleTargetTypedViewModel<IRemoteAlarmRuleTargetGsmModel>
    {
        ReportingGroupType ReportingType { get; set; }
        IEnumerable<ReportingGroupType> ReportingTypes { get; }
        string IpAddress { get; set; }
        bool IsIpValid { get; set; }
        string Port { get; }
        string AlternativePort { get; }
        bool AlternativeIpAddressActive { get; set; }
        string AlternativeIpAddress { get; set; }
        bool CrypticalKeyActive { get; set; }
        string CrypticalKey { get; set; }
        RoutineCallIntervalType RoutineCallInterval { get; set; }
        DateTime RoutineCallTime { get; set; }
        bool RoutineCallTimeVisible { get; }
    }
}

/*
 * Describes a GSM reporting target with primary and alternative address and port, an optional key
 * and a routine call schedule.
 */
using System;
using System.Collections.Generic;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Types;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models
{
    public interface IRemoteAlarmRuleTargetGsmModel : IRemoteAlarmRuleTargetModel
    {
        /// <summary>
        /// Read-only here, beside the single settable ReportingType inherited from the target
        /// contract.
        /// </summary>
        IEnumerable<ReportingGroupType> ReportingTypes { get; }
        string IpAddress { get; set; }
        /// <summary>
        /// Ports are strings, so this contract enforces no numeric range.
        /// </summary>
        string Port { get; set; }
        string AlternativePort { get; set; }
        bool AlternativeIpAddressActive { get; set; }
        string AlternativeIpAddress { get; set; }
        bool CrypticalKeyActive { get; set; }
        string CrypticalKey { get; set; }
        RoutineCallIntervalType RoutineCallInterval { get; set; }
        TimeSpan RoutineCallTime { get; set; }
    }
}

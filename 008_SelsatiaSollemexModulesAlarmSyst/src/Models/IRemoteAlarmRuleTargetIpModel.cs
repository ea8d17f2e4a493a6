/*
 * Describes an IP reporting target, declaring the same address, port, key and routine call members
 * as the GSM target.
 */
using System;
using System.Collections.Generic;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Types;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models
{
    public interface IRemoteAlarmRuleTargetIpModel : IRemoteAlarmRuleTargetModel
    {
        /// <summary>
        /// Only a getter, so callers read the offered reporting types but cannot replace the
        /// sequence.
        /// </summary>
        IEnumerable<ReportingGroupType> ReportingTypes { get; }
        string IpAddress { get; set; }
        string Port { get; set; }
        string AlternativePort { get; set; }
        bool AlternativeIpAddressActive { get; set; }
        string AlternativeIpAddress { get; set; }
        bool CrypticalKeyActive { get; set; }
        string CrypticalKey { get; set; }
        /// <summary>
        /// Sits beside the interval enum; this contract sets no relation between the two values.
        /// </summary>
        RoutineCallIntervalType RoutineCallInterval { get; set; }
        TimeSpan RoutineCallTime { get; set; }
    }
}

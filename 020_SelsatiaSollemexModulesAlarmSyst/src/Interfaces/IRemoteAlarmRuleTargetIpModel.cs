/*
 * Contract for an IP rule target: primary and alternative address, ports, a key and a routine-call
 * schedule.
 */
using System;
using System.Collections.Generic;
using Selsatia.Sollemex.Modules.AlarmSystem.Provider.Types;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces
{
    public interface IRemoteAlarmRuleTargetIpModel : IRemoteAlarmRuleTargetModel
    {
        IEnumerable<ReportingGroupType> ReportingTypes { get; }

        string IpAddress { get; set; }

        string Port { get; set; }

        string AlternativePort { get; set; }

        bool AlternativeIpAddressActive { get; set; }

        string AlternativeIpAddress { get; set; }

        /// <summary>
        /// CrypticalKeyActive pairs with CrypticalKey, as AlternativeIpAddressActive pairs with
        /// AlternativeIpAddress.
        /// </summary>
        bool CrypticalKeyActive { get; set; }

        string CrypticalKey { get; set; }

        RoutineCallIntervalType RoutineCallInterval { get; set; }

        TimeSpan RoutineCallTime { get; set; }
    }
}

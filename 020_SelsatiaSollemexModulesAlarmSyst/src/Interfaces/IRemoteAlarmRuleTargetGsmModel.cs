/*
 * Contract for a GSM rule target, declaring the same address, port, alternative endpoint, key and
 * routine-call members as the IP target model.
 */
using System;
using System.Collections.Generic;
using Selsatia.Sollemex.Modules.AlarmSystem.Provider.Types;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces
{
    public interface IRemoteAlarmRuleTargetGsmModel : IRemoteAlarmRuleTargetModel
    {
        /// <summary>
        /// Read-only set of reporting types, separate from the single settable ReportingType
        /// inherited from the base contract.
        /// </summary>
        IEnumerable<ReportingGroupType> ReportingTypes { get; }

        string IpAddress { get; set; }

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

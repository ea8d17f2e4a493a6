/*
 * Offers five fixed routine call intervals, from ten minutes to three days, used by the IP, GSM
 * and PSTN target models, each bound to a localized description key and a named converter class.
 */
using System.ComponentModel;
using Selsatia.Sollemex.Universal.Attributes;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Types
{
    [TypeConverter(typeof(RoutineCallIntervalTypeConverter))]
    public enum RoutineCallIntervalType
    {
        /// <summary>
        /// EveryTenMinutes is 0, the enum default.
        /// </summary>
        [LocalizableDescription("RemoteAlarmRoutineCallEveryTenMinutes", typeof(Resources.Resources))]
        EveryTenMinutes,

        [LocalizableDescription("RemoteAlarmRoutineCallEveryHour", typeof(Resources.Resources))]
        EveryHour,

        [LocalizableDescription("RemoteAlarmRoutineCallEveryFiveHours", typeof(Resources.Resources))]
        EveryFiveHours,

        [LocalizableDescription("RemoteAlarmRoutineCallEvery24Hours", typeof(Resources.Resources))]
        Every24Hours,

        [LocalizableDescription("RemoteAlarmRoutineCallEvery3Days", typeof(Resources.Resources))]
        Every3Days
    }
}

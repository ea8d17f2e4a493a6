/*
 * Interval choices for routine calls on rule targets; Never is explicitly 0 and the default, so
 * EveryHour = 1 through Every3Days = 4.
 */
using System.ComponentModel;
using Selsatia.Sollemex.Universal.Attributes;
using Selsatia.Sollemex.Modules.AlarmSystem.Properties;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Provider.Types
{
    /// <summary>
    /// The TypeConverter attribute makes TypeDescriptor hand out RoutineCallIntervalTypeConverter
    /// for conversions, while each member's localizable description names a key in the module's
    /// resources.
    /// </summary>
    [TypeConverter(typeof(RoutineCallIntervalTypeConverter))]
    public enum RoutineCallIntervalType
    {
        [LocalizableDescription(nameof(Properties.Resources.RemoteAlarmRoutineCallNever), typeof(Properties.Resources))]
        Never = 0,

        [LocalizableDescription(nameof(Properties.Resources.RemoteAlarmRoutineCallEveryHour), typeof(Properties.Resources))]
        EveryHour,

        [LocalizableDescription(nameof(Properties.Resources.RemoteAlarmRoutineCallEveryFiveHours), typeof(Properties.Resources))]
        EveryFiveHours,

        [LocalizableDescription(nameof(Properties.Resources.RemoteAlarmRoutineCallEvery24Hours), typeof(Properties.Resources))]
        Every24Hours,

        [LocalizableDescription(nameof(Properties.Resources.RemoteAlarmRoutineCallEvery3Days), typeof(Properties.Resources))]
        Every3Days
    }
}

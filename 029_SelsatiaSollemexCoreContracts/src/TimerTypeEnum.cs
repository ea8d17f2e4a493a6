/*
 * Kinds of timer schedule: a single point in time, dawn or dusk, a time range, spans between dusk
 * and dawn in either direction, or all day. Every member has a localizable description from the
 * shared resources. Members take implicit values 0 to 6 in declaration order.
 */
using Selsatia.Sollemex.Universal.Attributes;

namespace Selsatia.Sollemex.Core.Contracts
{
    public enum TimerTypeEnum
	{
        [LocalizableDescription("TimerTypePointInTime", typeof(Resources.Resources))]
        PointInTime,

        [LocalizableDescription("TimerTypeDawn", typeof(Resources.Resources))]
        Dawn,

        [LocalizableDescription("TimerTypeDusk", typeof(Resources.Resources))]
        Dusk,

        [LocalizableDescription("TimerTypeTimeRange", typeof(Resources.Resources))]
        TimeRange,

        [LocalizableDescription("TimerTypeDuskTillDawn", typeof(Resources.Resources))]
        DuskTillDawn,

        [LocalizableDescription("TimerTypeDawnTillDusk", typeof(Resources.Resources))]
        DawnTillDusk,

        [LocalizableDescription("TimerTypeAllDay", typeof(Resources.Resources))]
        AllDay,
    }
}

/*
 * How often a timer repeats, from once through yearly. Each member carries a localizable
 * description keyed into the shared resources. No TypeConverter attribute is applied here, so
 * conversion falls back to the standard enum converter.
 */
using Selsatia.Sollemex.Universal.Attributes;

namespace Selsatia.Sollemex.Core.Contracts
{
	public enum TimerRecurrenceEnum
	{
		[LocalizableDescription("TimerRecurrenceTypeOnce", typeof(Resources.Resources))]
		Once,

		[LocalizableDescription("TimerRecurrenceTypePeriodic", typeof(Resources.Resources))]
		Periodic,

		[LocalizableDescription("TimerRecurrenceTypeDay", typeof(Resources.Resources))]
		Day,

		[LocalizableDescription("TimerRecurrenceTypeWeek", typeof(Resources.Resources))]
		Week,

		[LocalizableDescription("TimerRecurrenceTypeMonth", typeof(Resources.Resources))]
		Month,

		[LocalizableDescription("TimerRecurrenceTypeYear", typeof(Resources.Resources))]
		Year
	}
}

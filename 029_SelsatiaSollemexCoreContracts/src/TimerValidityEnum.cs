/*
 * How a timer's validity is bounded: by a begin, an end, both, or a count of occurrences. Each
 * member has a localizable resource description.
 */
using Selsatia.Sollemex.Universal.Attributes;

namespace Selsatia.Sollemex.Core.Contracts
{
	public enum TimerValidityEnum
	{
        [LocalizableDescription("TimerValidityTypeBegin", typeof(Resources.Resources))]
        Begin,

        [LocalizableDescription("TimerValidityTypeEnd", typeof(Resources.Resources))]
        End,

        [LocalizableDescription("TimerValidityTypeBeginToEnd", typeof(Resources.Resources))]
        BeginToEnd,

        [LocalizableDescription("TimerValidityTypeOccurrences", typeof(Resources.Resources))]
		Occurrences,
    }
}

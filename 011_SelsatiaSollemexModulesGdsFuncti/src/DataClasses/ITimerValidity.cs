/*
 * Contract for a timer's active span: a selected validity kind with nullable begin, end and
 * occurrence count.
 */
namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts.DataClasses
{
    using System;
    using Selsatia.Sollemex.Core.Contracts;

    public interface ITimerValidity
    {
        TimerValidityEnum SelectedValidity { get; set; }

        DateTime? Begin { get; set; }

        DateTime? End { get; set; }

        int? Occurrences { get; set; }
    }
}

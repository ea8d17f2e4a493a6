/*
 * Contract for how often a timer repeats. SelectedRecurrence sits beside nullable fields grouped
 * in regions named Once, Periodic, DayPeriodic, WeekPeriodic and MonthPeriodic, and a field
 * outside the chosen group can stay null.
 */
using System;
using Selsatia.Sollemex.Core.Contracts;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts.DataClasses
{
    public interface ITimerRecurrence
    {
        TimerRecurrenceEnum SelectedRecurrence { get; set; }

        #region Once
        DateTime? Date { get; set; }
        #endregion

        #region Periodic
        TimeSpan? Interval { get; set; }
        #endregion

        #region DayPeriodic
        int? Day { get; set; }
        int? Month { get; set; }
        int? DayPeriodic { get; set; }
        #endregion

        #region WeekPeriodic
        int? WeekPeriodic { get; set; }
        bool[] WeekDays { get; set; }
        #endregion

        #region MonthPeriodic
        int? MonthPeriodic { get; set; }
        #endregion
    }
}

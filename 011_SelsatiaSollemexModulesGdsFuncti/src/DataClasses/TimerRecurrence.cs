/*
 * Concrete recurrence data object that implements ITimerRecurrence on top of
 * DeferredModelEventsBase. Each property holds no field of its own: the getter calls the inherited
 * Get with the property's type, and the setter passes the value to Set. Reads and writes therefore
 * go through the base class. GetDefault is the only other member and gives a ready-made one-time
 * recurrence.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.DeferredEventing;
using Selsatia.Sollemex.Core.Contracts;
using System;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts.DataClasses
{
    public class TimerRecurrence : DeferredModelEventsBase, ITimerRecurrence
    {
        public TimerRecurrenceEnum SelectedRecurrence
        {
            get { return Get<TimerRecurrenceEnum>(); }
            set { Set(value); }
        }

        #region Once
        public DateTime? Date
        {
            get { return Get<DateTime?>(); }
            set { Set(value); }
        }
        #endregion

        #region Periodic
        public TimeSpan? Interval
        {
            get { return Get<TimeSpan?>(); }
            set { Set(value); }
        }
        #endregion

        #region DayPeriodic
        public int? Day
        {
            get { return Get<int?>(); }
            set { Set(value); }
        }

        public int? Month
        {
            get { return Get<int?>(); }
            set { Set(value); }
        }

        public int? DayPeriodic
        {
            get { return Get<int?>(); }
            set { Set(value); }
        }
        #endregion

        #region WeekPeriodic
        public int? WeekPeriodic
        {
            get { return Get<int?>(); }
            set { Set(value); }
        }

        public bool[] WeekDays
        {
            get { return Get<bool[]>(); }
            set { Set(value); }
        }
        #endregion

        #region MonthPeriodic
        public int? MonthPeriodic
        {
            get { return Get<int?>(); }
            set { Set(value); }
        }
        #endregion

        /// <summary>
        /// gets a default timer recurrence
        /// </summary>
        /// <returns></returns>
        public static TimerRecurrence GetDefault()
        {
            // The default is Once with Date set to the local date at midnight, so a call at 14:37
            // yields today at 00:00. The other groups' fields are never assigned here.
            return new TimerRecurrence()
            {
                SelectedRecurrence = TimerRecurrenceEnum.Once,
                Date = DateTime.Now.Date
            };
        }
    }
}

/*
 * Daily recurrence whose day and day period go through RangeCheck before being stored, plus a
 * seven-entry weekday mask.
 */
namespace Sollemex.GdsChannels.Timer.Models
{
    #region using

    #endregion

    public class DailyTimeInterval : ITimeInterval
    {
        private int day;

        private int dayPeriodic;

        public DailyTimeInterval()
        {
            // All seven entries start true; the private setter fixes the array reference, but
            // callers can still change its entries.
            this.Weekdays = new[] { true, true, true, true, true, true, true };
        }

        public int Day
        {
            get
            {
                return this.day;
            }

            set
            {
                // Checking first means a value like 0 or 32 throws and the previous day is kept.
                RangeCheck.CheckDay(value);
                this.day = value;
            }
        }

        public int DayPeriodic
        {
            get
            {
                return this.dayPeriodic;
            }

            set
            {
                RangeCheck.CheckPeriodic(value);
                this.dayPeriodic = value;
            }
        }

        public bool[] Weekdays { get; private set; }
    }
}

/*
 * Monthly recurrence: a day from 1 to 31 and a non-negative month period, both checked by
 * RangeCheck before storing, plus a weekday mask.
 */
namespace Sollemex.GdsChannels.Timer.Models
{
    public class MonthlyTimeInterval : ITimeInterval
    {
        private int day;

        private int monthPeriodic;

        public MonthlyTimeInterval()
        {
            // All seven weekday entries start true; the array cannot be replaced, only its entries
            // changed.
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
                RangeCheck.CheckDay(value);
                this.day = value;
            }
        }

        public int MonthPeriodic
        {
            get
            {
                return this.monthPeriodic;
            }

            set
            {
                // Zero passes here; only a negative period throws.
                RangeCheck.CheckPeriodic(value);
                this.monthPeriodic = value;
            }
        }

        public bool[] Weekdays { get; private set; }
    }
}

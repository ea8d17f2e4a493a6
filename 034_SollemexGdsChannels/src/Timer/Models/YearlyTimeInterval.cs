/*
 * Yearly recurrence with a day from 1 to 31 and a month from 1 to 12, each checked by RangeCheck
 * before storing, plus a weekday mask.
 */
namespace Sollemex.GdsChannels.Timer.Models
{
    public class YearlyTimeInterval : ITimeInterval
    {
        private int day;

        private int month;

        public YearlyTimeInterval()
        {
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

        public int Month
        {
            get
            {
                return this.month;
            }

            set
            {
                // Day and month are checked on their own, so day 31 with month 2 passes both
                // setters.
                RangeCheck.CheckMonth(value);
                this.month = value;
            }
        }

        public bool[] Weekdays { get; private set; }
    }
}

/*
 * Weekly recurrence with a non-negative week period checked by RangeCheck and a seven-entry
 * weekday mask.
 */
namespace Sollemex.GdsChannels.Timer.Models
{
    #region using


    #endregion

    public class WeeklyTimeInterval : ITimeInterval
    {
        private int weekPeriodic;

        public WeeklyTimeInterval()
        {
            // Unlike the other intervals, only the first five entries start true and the last two
            // false.
            this.Weekdays = new[] { true, true, true, true, true, false, false };
        }

        public int WeekPeriodic
        {
            get
            {
                return this.weekPeriodic;
            }

            set
            {
                RangeCheck.CheckPeriodic(value);
                this.weekPeriodic = value;
            }
        }

        public bool[] Weekdays { get; private set; }
    }
}

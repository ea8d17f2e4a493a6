/*
 * Interval given as a TimeSpan, accepted from zero through 99 hours 59 minutes 59 seconds; an
 * out-of-range value throws and the old one stays.
 */
namespace Sollemex.GdsChannels.Timer.Models
{
    #region using

    using System;

    #endregion

    public class PeriodicTimeInterval : ITimeInterval
    {
        private TimeSpan interval;

        public TimeSpan Interval
        {
            get
            {
                return this.interval;
            }

            set
            {
                RangeCheck.CheckIntervalPeriodic(value);
                this.interval = value;
            }
        }
    }
}

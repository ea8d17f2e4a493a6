/*
 * Static guards called by the interval setters; each throws ArgumentOutOfRangeException named
 * "value", so the setter stores nothing on bad input.
 */
namespace Sollemex.GdsChannels.Timer.Models
{
    #region using

    using System;

    #endregion

    internal static class RangeCheck
    {
        public static void CheckDay(int value)
        {
            // Accepts 1 to 31 without regard to month, so 31 passes here alone.
            if (value < 1 || value > 31)
            {
                throw new ArgumentOutOfRangeException("value");
            }
        }

        public static void CheckMonth(int value)
        {
            if (value < 1 || value > 12)
            {
                throw new ArgumentOutOfRangeException("value");
            }
        }

        public static void CheckPeriodic(int value)
        {
            // Zero is allowed; only negatives throw.
            if (value < 0)
            {
                throw new ArgumentOutOfRangeException("value");
            }
        }

        public static void CheckIntervalPeriodic(TimeSpan value)
        {
            // The bound is hours, minutes, seconds, so 99:59:59 passes while 100 hours throws.
            if (value < TimeSpan.Zero || value > new TimeSpan(99,59,59))
            {
                throw new ArgumentOutOfRangeException("value");
            }
        }
    }
}

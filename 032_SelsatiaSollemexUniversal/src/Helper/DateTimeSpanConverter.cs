/*
 * Converts between time-of-day spans and DateTimes pinned to 1970-01-01, keeping only hours,
 * minutes and seconds.
 */
using System;

namespace Selsatia.Sollemex.Universal.Helper
{
    public class DateTimeSpanConverter
    {
        public static TimeSpan ConvertToTimeSpan(DateTime dateTime)
        {
            return dateTime.TimeOfDay;
        }

        public static DateTime ConvertToDateTime(TimeSpan? timeSpan)
        {
            if (timeSpan != null && (timeSpan != TimeSpan.MinValue))
            {
                // Days and milliseconds are dropped: 1.02:03:04.500 becomes 02:03:04. A negative
                // span gives negative fields, which the DateTime constructor rejects.
                return new DateTime(1970, 1, 1, timeSpan.Value.Hours, timeSpan.Value.Minutes, timeSpan.Value.Seconds);
            }

            return new DateTime(1970, 1, 1, 0, 0, 0);
        }

        public static DateTime? ConvertToNullAbleDateTime(TimeSpan? timeSpan)
        {
            if (timeSpan == null)
            {
                return null;
            }

            return ConvertToDateTime(timeSpan);
        }
    }
}

/*
 * Formats dates and times with a culture's short date and long time patterns, and parses date
 * strings. Each overload without a culture uses CultureInfo.CurrentUICulture. ToDateTimeString
 * joins the date and time parts with one space.
 */
using System;
using System.Globalization;

namespace Selsatia.Sollemex.Universal.Extensions
{
    public static class DateTimeExtensions
    {
        public static string ToDateString(this DateTime value)
        {
            // This is the UI culture, not CurrentCulture, so the text follows the display language
            // rather than the regional format settings.
            return ToDateString(value, CultureInfo.CurrentUICulture);
        }

        public static string ToDateString(this DateTime value, CultureInfo culture)
        {
            return value.ToString(culture.DateTimeFormat.ShortDatePattern);
        }

        public static string ToTimeString(this DateTime value)
        {
            return ToTimeString(value, CultureInfo.CurrentUICulture);
        }

        public static string ToTimeString(this DateTime value, CultureInfo culture)
        {
            return value.ToString(culture.DateTimeFormat.LongTimePattern);
        }

        /// <summary>
        /// A time of day, written as ToTimeString writes the time of a date.
        /// </summary>
        public static string ToTimeString(this TimeSpan value, CultureInfo culture)
        {
            // The span is added to DateTime.MinValue so its hours, minutes and seconds print as a
            // clock time; in en-US, 1:30 gives "1:30:00 AM".
            return ToTimeString(DateTime.MinValue.Add(value), culture);
        }

        public static string ToDateTimeString(this DateTime value)
        {
            return ToDateTimeString(value, CultureInfo.CurrentUICulture);
        }

        public static string ToDateTimeString(this DateTime value, CultureInfo culture)
        {
            return $"{ToDateString(value, culture)} {ToTimeString(value, culture)}";
        }

        public static int Quarter(this DateTime date)
        {
            // Integer division maps months to quarters: March gives 5 / 3 = 1, April gives 6 / 3 =
            // 2, and December gives 14 / 3 = 4.
            return (date.Month + 2) / 3;
        }

        public static DateTime Parse(string value)
        {
            return Parse(value, CultureInfo.CurrentUICulture);
        }

        public static DateTime Parse(string value, CultureInfo culture)
        {
            // A null or empty string gives default(DateTime), the same value as DateTime.MinValue,
            // instead of an exception. Any other unparsable text throws FormatException.
            return string.IsNullOrEmpty(value) ? default(DateTime) : DateTime.Parse(value, culture);
        }
    }
}

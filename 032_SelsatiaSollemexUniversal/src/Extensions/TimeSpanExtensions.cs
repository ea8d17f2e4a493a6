using System;
using System.Globalization;

namespace Selsatia.Sollemex.Universal.Extensions
{
    /// <summary>
    /// Text of time spans as the editors show and read it, in the culture's general short format.
    /// </summary>
    public static class TimeSpanExtensions
    {
        public static string ToDisplayString(this TimeSpan value, CultureInfo culture)
        {
            return value.ToString("g", culture);
        }

        /// <summary>
        /// Null when the text is no time span in the culture.
        /// </summary>
        public static TimeSpan? ToTimeSpan(this string text, CultureInfo culture)
        {
            return TimeSpan.TryParse(text?.Trim(), culture, out var value) ? value : null;
        }
    }
}

/*
 * Tests whether float, double and decimal values have no fractional part, and counts the decimal
 * digits of a float the same way the double extension does.
 */
using System;
using System.Globalization;

namespace Selsatia.Sollemex.Universal.Extensions
{
    public static class FloatExtensions
    {
        public static bool IsWholeNumber(this float source)
        {
            // The remainder by 1 is the fractional part and keeps the sign, so 3.0 gives 0 and
            // -2.5 gives -0.5. Only the first counts as whole.
            return source % 1 == 0;
        }

        public static bool IsWholeNumber(this double source)
        {
            return source % 1 == 0;
        }

        public static bool IsWholeNumber(this decimal source)
        {
            return source % 1M == 0M;
        }

        public static int GetDecimalDigits(this float source)
        {
            // The float is first cast to decimal, and the digits counted are those of the decimal
            // text. For 1.25f, "0.25" gives 2.
            var result = (Math.Abs((decimal)source) % 1M).ToString(CultureInfo.CurrentCulture).Length - 2;
            return result == -1 ? 0 : result;
        }
    }
}

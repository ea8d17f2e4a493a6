/*
 * Counts the digits after the decimal point from the text of the fractional part. For example,
 * 2.345 becomes "0.345", and length 5 minus 2 gives 3.
 */
using System;
using System.Globalization;

namespace Selsatia.Sollemex.Universal.Extensions
{
    public static class DoubleExtensions
    {
        public static int GetDecimalDigits(this double source)
        {
            var result = (Math.Abs((decimal)source) % 1M).ToString(CultureInfo.CurrentCulture).Length - 2;
            // A whole number leaves "0", so the length is 1 and the result would be -1. That case
            // is returned as 0.
            return result == -1 ? 0 : result;
        }
    }
}

/*
 * Zero-pads each run of digits in a text to a fixed width, so ordinary string order then follows
 * numeric order. MaxDigits finds the longest run across several texts, which can serve as that
 * width.
 */
using System.Linq;
using System.Text.RegularExpressions;

namespace Selsatia.Sollemex.Universal.Helper
{
    public static class NumericSortingHelper
    {
        private static readonly Regex NumericExpression = new Regex(@"\d+");
        public static int MaxDigits(params string[] texts)
        {
           // -1 means no digits were found, which also covers an empty array and texts that are
           // null or empty.
           if (!texts.Any()) return -1;
           return texts.Max(text =>
           {
              if (!string.IsNullOrEmpty(text))
              {
                 var anyDigit = NumericExpression.Matches(text).OfType<Match>().ToArray();
                 if (!anyDigit.Any()) return -1;
                 return anyDigit.Max(match => match.Value.Length);
              }

              return -1;
           });
        }

        public static string PatchText(string text, int digits = 5)
        {
            if (!string.IsNullOrEmpty(text))
            {
                var anyDigit = NumericExpression.Matches(text).OfType<Match>().ToArray();
                // Match positions come from the unpadded text, so this offset shifts them by how
                // much earlier replacements grew it. Example: with 3 digits, "a7b12" becomes
                // "a007b12" with offset 2, so "12" at index 3 is now at index 5, giving
                // "a007b012".
                var accumulatedLatterDistraction = 0;
                foreach (var match in anyDigit)
                {
                   var currentPosition = match.Index + accumulatedLatterDistraction;
                   var nextPosition = currentPosition + match.Length;
                   var prefix = currentPosition <= text.Length ? text.Substring(0, currentPosition) : text;
                   var suffix = nextPosition <= text.Length ? text.Substring(nextPosition) : string.Empty;

                   // A run too long for int fails to parse and stays unpadded. A run longer than
                   // digits keeps its length, because D formatting never truncates.
                   if (int.TryParse(match.Value, out var number))
                   {
                      var formatted = number.ToString($"D{digits}");
                      text = prefix + formatted + suffix;
                      accumulatedLatterDistraction += formatted.Length - match.Length;
                   }
                }
            }
            return text;
        }
    }
}

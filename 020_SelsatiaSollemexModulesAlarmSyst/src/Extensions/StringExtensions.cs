namespace Selsatia.Sollemex.Modules.AlarmSystem.Extensions
{
    using System.Text;

    /// <summary>
    /// Represents extension methods for the [string] type.
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// Extension method, which truncates the given utf-8 string to the specified maximum byte count.
        /// This method respects the concept of Unicode graphemes.
        /// </summary>
        /// <param name="value">Source string value.</param>
        /// <param name="maxLength">Maximum byte count of the resulting string.</param>
        /// <returns>Truncated string.</returns>
        public static string Truncate(this string value, int maxLength)
        {
            // A null or empty value and a zero limit both give an empty string, never null.
            if (maxLength == 0 || string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }

            var byteEncoder = Encoding.UTF8;   // current target value is using UTF-8

            // Fast path: text that already fits is returned unchanged.
            if (byteEncoder.GetByteCount(value) <= maxLength)
            {
                return value;
            }

            var builder = new StringBuilder();
            var byteLength = 0;

            // Walks whole text elements, so a combining mark or surrogate pair is never split into
            // invalid UTF-8.
            var characterEnumerator = System.Globalization.StringInfo.GetTextElementEnumerator(value);
            while (characterEnumerator.MoveNext())
            {
                // get next grapheme:
                var textElement = characterEnumerator.GetTextElement();

                // The running total includes the element just read; once it passes the limit that
                // element is dropped and the loop stops. Example: "aé€" with maxLength 4 counts 1,
                // 3, then 6 bytes and returns "aé".
                byteLength += byteEncoder.GetByteCount(textElement);
                if (byteLength > maxLength)
                {
                    break;
                }

                builder.Append(textElement);
            }

            return builder.ToString();
        }
    }
}

using System;
using System.IO;
using System.Linq;
using System.Security;
using System.Text;

namespace Selsatia.Sollemex.Universal.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// Copies the text into a read-only secure string; null gives null, as ToPlainText does the other way.
        /// </summary>
        public static SecureString ToSecureString(this string value)
        {
            if (value == null)
            {
                return null;
            }

            var secureString = new SecureString();
            foreach (char character in value)
            {
                secureString.AppendChar(character);
            }

            secureString.MakeReadOnly();
            return secureString;
        }

        /// <summary>
        /// True when the text is a number in the invariant culture (a decimal point, an optional sign or exponent).
        /// </summary>
        public static bool IsNumeric(this string value)
        {
            return double.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out _);
        }

        /// <summary>
        /// Reads a device value as a flag: "1" and "true" (any case) give true, anything else, null included, false.
        /// </summary>
        public static bool ToBool(this string value)
        {
            string trimmed = value?.Trim();
            return trimmed == "1" || string.Equals(trimmed, bool.TrueString, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The text as UTF-8 bytes in a new stream at position 0.
        /// </summary>
        public static MemoryStream ToMemoryStream(this string value)
        {
            return new MemoryStream(Encoding.UTF8.GetBytes(value ?? string.Empty));
        }

        /// <summary>
        /// Joins the underscore-separated parts of the text, each part starting with a capital letter: "dimmer_channel_2"
        /// gives "DimmerChannel2"; null gives null.
        /// </summary>
        public static string ConvertUnderscoreToCamelCase(this string value)
        {
            return value == null ? null : string.Concat(value.Split(new[] { '_' }, StringSplitOptions.RemoveEmptyEntries).Select(part => char.ToUpperInvariant(part[0]) + part.Substring(1)));
        }
    }
}

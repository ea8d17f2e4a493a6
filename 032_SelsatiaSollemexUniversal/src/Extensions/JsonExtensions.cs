/*
 * Tries to parse a string as a JSON object or array and reports success instead of throwing.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Selsatia.Sollemex.Universal.Extensions
{
    public static class JsonExtensions
    {
        public static bool TryParseJson(this string value, out JToken result)
        {
            var success = false;
            result = null;

            // Trimming lets JSON with surrounding whitespace pass the bracket checks below.
            value = value.Trim();

            // Only text shaped like an object or an array is handed to the parser. A bare number
            // or quoted string such as 42 returns false without a parse.
            if ((value.StartsWith("{") && value.EndsWith("}")) || // For object
                (value.StartsWith("[") && value.EndsWith("]"))) // For array
            {
                try
                {
                    // A parse error is caught below, which leaves result null and success false.
                    result = JToken.Parse(value);
                    success = true;
                }
                catch (Exception)
                {
                }
            }

            return success;
        }
    }
}

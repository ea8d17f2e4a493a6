using System.Linq;
using System.Collections.Generic;

namespace Selsatia.BaseSystem.ExtensionMethods
{
    /// <summary>
    /// The extensions methods for the data helper component.
    /// </summary>
    public static class DataHelperExtensions
    {
        /// <summary>
        /// Both slash kinds split the text, so file paths and URL paths produce the same segments.
        /// </summary>
        private static readonly char[] UriSeparator = new[] { '/', '\\' };

        /// <summary>
        /// Splits the directory in seperate folder names.
        /// </summary>
        /// <param name="directory">The directory to split.</param>
        /// <returns>An array of folders.</returns>
        public static string[] SplitDirectory(this string directory)
        {
            // RemoveEmptyEntries drops leading, trailing and doubled separators. For example,
            // "/a//b\" gives {"a","b"}, and an empty or separator-only string gives an empty
            // array.
            return directory.Split(UriSeparator, System.StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// Splits the uri into seperate segments(segments are seperated by '/' and '\').
        /// </summary>
        /// <param name="uri">The uri to split.</param>
        /// <returns>List of segments.</returns>
        public static string[] SplitUri(this string uri)
        {
            return uri.Split(UriSeparator, System.StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// Joins the key values to a comma separated string.
        /// </summary>
        /// <param name="keyValueDictionary">The keyvalue dictionary.</param>
        public static string JoinKeyValues(this IDictionary<string, string> keyValueDictionary)
        {
            // Pairs appear in the dictionary's enumeration order. For example, {a:1, b:2} gives "a
            // = 1, b = 2", and an empty dictionary gives "". A null value becomes empty text.
            return string.Join(", ",
                    keyValueDictionary
                        .Select(kvp => kvp.Key + " = " + kvp.Value)
                        .ToArray());
        }
    }
}

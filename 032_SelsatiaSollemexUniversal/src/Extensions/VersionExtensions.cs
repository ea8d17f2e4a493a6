/*
 * Formats versions as two- or three-part strings and parses version text into a Version, falling
 * back to 0.0 when the text is empty or cannot be parsed.
 */
using System;
using System.Linq;
using System.Text;

namespace Selsatia.Sollemex.Universal.Extensions
{
    using Version = System.Version;

    public static class VersionExtensions
    {
        public static string ToShortString(this Version source)
        {
            var version = new StringBuilder()
                          .Append(source.Major)
                          .Append(".")
                          .Append(source.Minor)
                          .ToString();

            // Interning makes equal results share a single string instance.
            return string.Intern(version);
        }

        public static string ToThreeSegmentsVersionString(this Version source)
        {
            return source == null ? string.Empty : string.Intern(new StringBuilder().Append(string.Empty)
                                                                                     .Append(source.Major)
                                                                                     .Append(".")
                                                                                     .Append(source.Minor)
                                                                                     .Append(".")
                                                                                     .Append(source.Build).ToString());
        }

        public static Version ToVersion(this string source)
        {
            if (string.IsNullOrEmpty(source))
            {
                // new Version() is 0.0, the same fallback used when parsing fails below.
                return new Version();
            }

            //remove version build number
            var version = source.Split(new[] { '+' }).First();

            // Version.TryParse needs at least major.minor, so a string with no dot gets ".0": "5"
            // becomes "5.0".
            if (version.IndexOf('.') < 0)
            {
                version = $"{version}.0";
            }

            var parsedVersion = new Version();
            // For example, "1.4.2+abc" is cut to "1.4.2" and parses to 1.4.2. "abc" becomes
            // "abc.0", fails, and gives 0.0.
            return Version.TryParse(version, out parsedVersion) ? parsedVersion : new Version();
        }
    }
}

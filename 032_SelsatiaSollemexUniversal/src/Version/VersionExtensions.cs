using System.Globalization;

namespace Selsatia.Sollemex.Universal.Version
{
    /// <summary>
    /// Conversions of a System.Version.
    /// </summary>
    public static class VersionExtensions
    {
        /// <summary>
        /// The version as semantic version text, "major.minor.build", with the revision (when the version has one)
        /// as build metadata: 1.2.3.4 gives "1.2.3+4".
        /// </summary>
        public static string ToBuildVersionString(this System.Version version)
        {
            var text = string.Format(CultureInfo.InvariantCulture, "{0}.{1}.{2}", version.Major, version.Minor, System.Math.Max(version.Build, 0));
            return version.Revision > 0 ? text + "+" + version.Revision.ToString(CultureInfo.InvariantCulture) : text;
        }
    }
}

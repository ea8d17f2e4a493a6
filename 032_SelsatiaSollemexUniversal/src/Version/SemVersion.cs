using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Selsatia.Sollemex.Universal.Version
{
    /// <summary>
    /// Semantic version (major.minor.patch[-prerelease][+build]), compared by the semantic
    /// versioning rules: a pre-release sorts before its release, build metadata is ignored.
    /// </summary>
    public sealed class SemVersion : IComparable<SemVersion>, IComparable
    {
        private static readonly Regex StrictPattern = new Regex(
            @"^(?<major>\d+)\.(?<minor>\d+)\.(?<patch>\d+)(-(?<pre>[0-9A-Za-z\-\.]+))?(\+(?<build>[0-9A-Za-z\-\.]+))?$",
            RegexOptions.CultureInvariant);

        private static readonly Regex LoosePattern = new Regex(
            @"^\s*v?(?<major>\d+)(\.(?<minor>\d+))?(\.(?<patch>\d+))?(-(?<pre>[0-9A-Za-z\-\.]+))?(\+(?<build>[0-9A-Za-z\-\.]+))?\s*$",
            RegexOptions.CultureInvariant);

        public SemVersion(int major, int minor = 0, int patch = 0, string prerelease = "", string build = "")
        {
            Major = major;
            Minor = minor;
            Patch = patch;
            Prerelease = prerelease ?? string.Empty;
            Build = build ?? string.Empty;
        }

        public int Major { get; }

        public int Minor { get; }

        public int Patch { get; }

        public string Prerelease { get; }

        public string Build { get; }

        /// <summary>
        /// Parses a version; unless strict, minor and patch may be left out.
        /// </summary>
        /// <exception cref="ArgumentException">The text is no version.</exception>
        public static SemVersion Parse(string version, bool strict = false)
        {
            var match = (strict ? StrictPattern : LoosePattern).Match(version ?? string.Empty);
            if (!match.Success)
            {
                throw new ArgumentException("Invalid version '" + version + "'.", nameof(version));
            }

            return new SemVersion(
                Number(match, "major"),
                Number(match, "minor"),
                Number(match, "patch"),
                match.Groups["pre"].Value,
                match.Groups["build"].Value);
        }

        public static implicit operator SemVersion(string version)
        {
            return Parse(version);
        }

        public int CompareTo(SemVersion other)
        {
            if (other is null)
            {
                return 1;
            }

            var result = Major.CompareTo(other.Major);
            if (result == 0) result = Minor.CompareTo(other.Minor);
            if (result == 0) result = Patch.CompareTo(other.Patch);
            return result != 0 ? result : ComparePrerelease(Prerelease, other.Prerelease);
        }

        public int CompareTo(object obj)
        {
            return CompareTo(obj as SemVersion);
        }

        public override bool Equals(object obj)
        {
            return obj is SemVersion other && CompareTo(other) == 0;
        }

        public override int GetHashCode()
        {
            return (((Major * 397) ^ Minor) * 397 ^ Patch) * 397 ^ Prerelease.GetHashCode();
        }

        public override string ToString()
        {
            var text = string.Format(CultureInfo.InvariantCulture, "{0}.{1}.{2}", Major, Minor, Patch);
            if (Prerelease.Length > 0) text += "-" + Prerelease;
            if (Build.Length > 0) text += "+" + Build;
            return text;
        }

        public static bool operator ==(SemVersion left, SemVersion right)
        {
            return left is null ? right is null : left.Equals(right);
        }

        public static bool operator !=(SemVersion left, SemVersion right)
        {
            return !(left == right);
        }

        public static bool operator <(SemVersion left, SemVersion right)
        {
            return Compare(left, right) < 0;
        }

        public static bool operator >(SemVersion left, SemVersion right)
        {
            return Compare(left, right) > 0;
        }

        public static bool operator <=(SemVersion left, SemVersion right)
        {
            return Compare(left, right) <= 0;
        }

        public static bool operator >=(SemVersion left, SemVersion right)
        {
            return Compare(left, right) >= 0;
        }

        private static int Compare(SemVersion left, SemVersion right)
        {
            return left is null ? (right is null ? 0 : -1) : left.CompareTo(right);
        }

        private static int Number(Match match, string group)
        {
            var text = match.Groups[group].Value;
            return text.Length == 0 ? 0 : int.Parse(text, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A release sorts after its pre-releases; pre-release parts compare numerically when both
        /// are numbers, else ordinally.
        /// </summary>
        private static int ComparePrerelease(string left, string right)
        {
            if (left.Length == 0 || right.Length == 0)
            {
                return right.Length.CompareTo(left.Length) == 0 ? 0 : (left.Length == 0 ? 1 : -1);
            }

            var leftParts = left.Split('.');
            var rightParts = right.Split('.');
            for (var i = 0; i < Math.Min(leftParts.Length, rightParts.Length); i++)
            {
                var leftIsNumber = int.TryParse(leftParts[i], out var leftNumber);
                var rightIsNumber = int.TryParse(rightParts[i], out var rightNumber);
                var result = leftIsNumber && rightIsNumber
                                 ? leftNumber.CompareTo(rightNumber)
                                 : leftIsNumber != rightIsNumber
                                     ? (leftIsNumber ? -1 : 1)
                                     : string.CompareOrdinal(leftParts[i], rightParts[i]);
                if (result != 0)
                {
                    return result;
                }
            }

            return leftParts.Length.CompareTo(rightParts.Length);
        }
    }
}

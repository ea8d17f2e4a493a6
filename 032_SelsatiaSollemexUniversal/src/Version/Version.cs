namespace Selsatia.Sollemex.Universal.Version
{
	/// <summary>
	/// Software version.
	/// </summary>
	public class Version : IVersion
	{
		#region Fields

		readonly string value;

		#endregion

		#region Constructors and Destructors

		/// <summary>
		/// Initializes a new instance of the <see cref="Version"/> class.
		/// </summary>
		/// <param name="value">
		/// Version value.
		/// </param>
		public Version(string value)
		{
			// The stored text keeps at most three dot-separated parts, e.g. "2.4.1.1234" becomes
			// "2.4.1", so ToString and comparisons never see a fourth part.
			this.value = this.ShortenVersion(value);

			// Parsing here means text that SemVersion.Parse rejects fails when the object is
			// constructed, not on a later comparison.
			var semVersion = SemVersion.Parse(this.ShortenVersion(value), false);

			this.Major = semVersion.Major;
			this.Minor = semVersion.Minor;
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets the major.
		/// </summary>
		public int Major { get; private set; }

		/// <summary>
		/// Gets the minor.
		/// </summary>
		public int Minor { get; private set; }

		/// <summary>
		/// Reduces the version string.
		/// </summary>
		/// <param name="versionText">The version text.</param>
		/// <param name="withBuildVersion">if set to <c>true</c> [with build version].</param>
		/// <returns>The reduced version string.</returns>
		public static string ReduceVersionString(string versionText, bool withBuildVersion = false)
		{
			// This uses System.Version, not SemVersion, so two to four numeric parts are required.
			// With only two parts Build is -1, so "2.4" with build gives "2.4.-1".
			var version = new System.Version(versionText);

			if (withBuildVersion)
			{
				return string.Format("{0}.{1}.{2}", version.Major, version.Minor, version.Build);
			}

			return string.Format("{0}.{1}", version.Major, version.Minor);
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// The less.
		/// </summary>
		/// <param name="version1">
		/// The version 1.
		/// </param>
		/// <param name="version2">
		/// The version 2.
		/// </param>
		/// <returns>
		/// The <see cref="bool"/>.
		/// </returns>
		public static bool operator <(Version version1, Version version2)
		{
			// Both operands are converted, so any null operand throws.
			// Versions differing only past the third part compare equal.
			return version1.ToSemVersion() < version2.ToSemVersion();
		}

		/// <summary>
		/// The greater.
		/// </summary>
		/// <param name="version1">
		/// The version 1.
		/// </param>
		/// <param name="version2">
		/// The version 2.
		/// </param>
		/// <returns>
		/// The <see cref="bool"/>.
		/// </returns>
		public static bool operator >(Version version1, Version version2)
		{
			return version1.ToSemVersion() > version2.ToSemVersion();
		}

		/// <summary>
		/// The equal.
		/// </summary>
		/// <param name="version1">
		/// The version 1.
		/// </param>
		/// <param name="version2">
		/// The version 2.
		/// </param>
		/// <returns>
		/// The <see cref="bool"/>.
		/// </returns>
		public static bool operator ==(Version version1, Version version2)
		{
			if (ReferenceEquals(version1, null) || ReferenceEquals(version2, null))
			{
				return ReferenceEquals(version1, version2);
			}

			return version1.ToSemVersion() == version2.ToSemVersion();
		}

		/// <summary>
		/// The not equal.
		/// </summary>
		/// <param name="version1">
		/// The version 1.
		/// </param>
		/// <param name="version2">
		/// The version 2.
		/// </param>
		/// <returns>
		/// The <see cref="bool"/>.
		/// </returns>
		public static bool operator !=(Version version1, Version version2)
		{
			return !(version1 == version2);
		}

		public override string ToString()
		{
			return this.value;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Converts to version to SemanticVersion
		/// </summary>
		/// <returns>
		/// Semantic version.
		/// </returns>
		public SemVersion ToSemVersion()
		{
			// The stored text is parsed again on every call, which makes each comparison parse
			// twice.
			return SemVersion.Parse(this.value, false);
		}

		/// <summary>
		/// Stortens the version.
		/// </summary>
		/// <param name="version">The version.</param>
		/// <returns>The version reduced to at most three parts.</returns>
		string ShortenVersion(string version)
		{
			// Reduce version string length if required
			string[] substrings = version.Split(new[] { '.' }, System.StringSplitOptions.RemoveEmptyEntries);

			// Empty entries are dropped first, so "2..4.1" counts as three parts and becomes
			// "2.4.1".
			if (substrings.Length >= 3)
			{
				return string.Format("{0}.{1}.{2}", substrings[0], substrings[1], substrings[2]);
			}

			if (substrings.Length >= 2)
			{
				return string.Format("{0}.{1}", substrings[0], substrings[1]);
			}

			// With one part or none the input is returned unchanged, dots included, so "3." stays
			// "3.". A null version throws at Split.
			return version;
		}

		#endregion
	}
}

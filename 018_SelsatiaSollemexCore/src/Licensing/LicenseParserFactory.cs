/*
 * Chooses a license parser keyed by the major version detected in the license file. A missing or
 * unparseable version falls back to key 1. When no parser is registered for the key, a warning is
 * logged and null is returned.
 */
using System;
using System.Globalization;
using Autofac.Features.Indexed;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Licensing;
using Selsatia.Sollemex.Universal.Logging;
using log4net;

namespace Selsatia.Sollemex.Core.Licensing
{
	public class LicenseParserFactory : ILicenseParserFactory
	{
		private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(LicenseParserFactory));
		private readonly IIndex<int, ILicenseModelParser> licenseModelParsers;
		private readonly ILicenseParserVersionProvider licenseParserVersionProvider;

		public LicenseParserFactory(IIndex<int, ILicenseModelParser> licenseModelParsers, ILicenseParserVersionProvider licenseParserVersionProvider)
		{
			this.licenseModelParsers = licenseModelParsers;
			this.licenseParserVersionProvider = licenseParserVersionProvider;
		}

		public ILicenseModelParser GetParserByVersion(IFileModel licenseFile)
		{
			Version version = this.licenseParserVersionProvider.GetVersion(licenseFile);

			// For example, version "2.3" looks up key 2, while a file without a readable Version
			// attribute gives null and looks up key 1.
			if (!this.licenseModelParsers.TryGetValue(version?.Major ?? 1, out ILicenseModelParser licenseModelParser))
			{
				Log.Warn(string.Format(CultureInfo.CurrentCulture, "The license file {0} has detected version {1}. No parser found for that version.", licenseFile, version));
			}

			return licenseModelParser;
		}
	}
}

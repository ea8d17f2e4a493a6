/*
 * Reads the Version attribute from the license XML root, loaded through the base class. Null is
 * returned when the document cannot be loaded, the attribute is missing, or Version.TryParse
 * rejects it; a bare "2" is rejected because at least major.minor is required.
 */
using System;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Licensing;

namespace Selsatia.Sollemex.Core.Licensing
{
	public class LicenseParserVersionProvider : LicenseParserBase, ILicenseParserVersionProvider
	{
		public LicenseParserVersionProvider(IRepositoryFactory repositoryFactory) : base(repositoryFactory)
		{
		}

		public Version GetVersion(IFileModel fileModel)
		{
			byte[] licenseData;
			XDocument licenseDocument = GetLicenseDocument(fileModel, out licenseData);

			XAttribute versionAttribute = licenseDocument?.Root?.Attribute("Version");

			string licenseFileVersion = versionAttribute?.Value ?? string.Empty;
			Version version;

			if (!Version.TryParse(licenseFileVersion, out version))
			{
				return null;
			}

			return version;
		}
	}
}

/*
 * Parses a version-1 license file into a LicenseModel. The base class loads the license bytes and
 * XML, and the root's local name must be License. Values are read from child elements in the
 * licenses namespace, and the raw bytes are kept on the model. Any exception along the way, and
 * any wrong root, yields null instead of a model.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Licensing;
using Selsatia.Sollemex.Universal.Infrastructure;

namespace Selsatia.Sollemex.Core.Licensing
{
	public class LicenseModelParserV1 : LicenseParserBase, ILicenseModelParser
	{
		public LicenseModelParserV1(IRepositoryFactory repositoryFactory) : base(repositoryFactory)
		{
		}

		public ILicenseModel Parse(IFileModel fileModel)
		{
			return CreateLicenseModel(fileModel);
		}

		private ILicenseModel CreateLicenseModel(IFileModel fileModel)
		{
			try
			{
				XDocument document = GetLicenseDocument(fileModel, out var licenseData);
				if (document != null)
				{
					XElement licenseElement = document.Root;
					// Only the root's local name is compared, so a License root in any namespace
					// passes. Its children must still be in XmlNamespace.Licenses.
					return XmlElements.License.Equals(licenseElement?.Name.LocalName) ? GetLicenseModelFromXml(fileModel, licenseElement, licenseData) : null;
				}

				return null;
			}
			catch (Exception)
			{
				// Every failure, including duplicate language names in Name, ends here as null, so
				// callers cannot tell a broken file from a non-license one.
				return null;
			}
		}

		private ILicenseModel GetLicenseModelFromXml(IFileModel fileModel, XElement licenseElement, byte[] licenseData)
		{
			string uuid = GetStringValue(licenseElement, XmlElements.Uuid);
			string vendor = GetStringValue(licenseElement, XmlElements.Vendor);
			string domain = GetStringValue(licenseElement, XmlElements.Domain);
			string target = GetStringValue(licenseElement, XmlElements.Target);
			string feature = GetStringValue(licenseElement, XmlElements.Feature);
			DateTime? validTo = GetDateTimeValue(licenseElement, XmlElements.ValidTo);
			string mac = GetStringValue(licenseElement, XmlElements.Mac);
			DateTime? creationDate = GetDateTimeValue(licenseElement, XmlElements.CreationDate);
			string configurationHint = GetStringValue(licenseElement, XmlElements.ConfigurationHint);
			Dictionary<string, string> name = GetNameValue(licenseElement, XmlElements.Name);

			// Missing elements arrive as null values; only fileModel.Id and licenseData come from
			// outside the XML.
			return new LicenseModel(fileModel.Id, uuid, licenseData, vendor, domain, target, feature, validTo, mac, creationDate, configurationHint, name);
		}

		private string GetStringValue(XElement licenseElement, string valueElementName)
		{
			// Returns null when the element is absent, and the element's text, possibly empty,
			// when present.
			return licenseElement.Element(XmlNamespace.Licenses + valueElementName)?.Value;
		}

		private DateTime? GetDateTimeValue(XElement licenseElement, string valueElementName)
		{
			// A missing or unparseable date yields null. AdjustToUniversal converts offsets to
			// UTC, so "2030-01-01T00:00:00+02:00" becomes 2029-12-31 22:00 UTC.
			return DateTime.TryParse(GetStringValue(licenseElement, valueElementName) ?? string.Empty, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out DateTime expirationDate) ? expirationDate : (DateTime?)null;
		}

		private Dictionary<string, string> GetNameValue(XElement licenseElement, string valueElementName)
		{
			XElement nameElement = licenseElement.Element(XmlNamespace.Licenses + valueElementName);

			return nameElement == null ? null : GetLanguageValues(nameElement);
		}

		private Dictionary<string, string> GetLanguageValues(XElement nameElement)
		{
			Dictionary<string, string> nameValue = new Dictionary<string, string>();
			// Each child of Name is keyed by its local name, for example an element named en maps
			// to its text. A repeated child name throws from Add.
			foreach (XElement languageElement in nameElement.Elements())
			{
				nameValue.Add(languageElement.Name.LocalName, languageElement.Value);
			}

			// An empty Name element gives null rather than an empty dictionary, the same as a
			// missing one.
			return nameValue.Count > 0 ? nameValue : null;
		}

		/// <summary>
		/// Local element names, combined with XmlNamespace.Licenses at lookup time, except License,
		/// which is matched against the root's local name only.
		/// </summary>
		private struct XmlElements
		{
			public const string License = "License";
			public const string Uuid = "UUID";
			public const string Vendor = "Vendor";
			public const string Domain = "Domain";
			public const string Target = "Target";
			public const string Feature = "Feature";
			public const string ValidTo = "ValidTo";
			public const string Mac = "MacAddress";
			public const string CreationDate = "CreationDate";
			public const string ConfigurationHint = "ConfigurationHint";
			public const string Name = "Name";
		}
	}
}

using Selsatia.Sollemex.Core.Contracts.Licensing;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Logging;
using log4net;
using System;
using System.Text;
using System.Xml;

namespace Selsatia.Sollemex.Core.Licensing
{
	/// <summary>
	/// Validates the signature of a given license model. The signature is contained in the gln file as xml, thus the license model's content is expected to be xml.
	/// </summary>
	public class LicenseSignatureValidationService : ILicenseSignatureValidationService
	{
		private const int AllowedSignatures = 1;
		private const string CertificateNodeName = "X509Certificate";
		private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(LicenseSignatureValidationService));
		private readonly IXmlSignatureValidationService xmlSignatureValidationService;
		private readonly ICertificateChainValidationService certificateChainValidationService;

		/// <summary>
		/// Initializes a new instance of the <see cref="LicenseSignatureValidationService"/> class.
		/// </summary>
		/// <param name="xmlSignatureValidationService">The xml signature validation service.</param>
		/// <param name="certificateChainValidationService">The certificate chain validation service.</param>
		public LicenseSignatureValidationService(IXmlSignatureValidationService xmlSignatureValidationService, ICertificateChainValidationService certificateChainValidationService)
		{
			this.xmlSignatureValidationService = xmlSignatureValidationService;
			this.certificateChainValidationService = certificateChainValidationService;
		}

		/// <summary>
		/// Validates the license signature.
		/// </summary>
		/// <param name="license">The license model.</param>
		/// <returns>
		///   <see langword="true"/> if the signature of the passed license file is valid, otherwise <see langword="false"/>.
		/// </returns>
		public bool ValidateLicenseSignature(ILicenseModel license)
		{
			// The steps short-circuit in order. Loading must succeed before the signature check,
			// and the certificate is read only after the signature is valid, so chain validation
			// runs only on a verified document.
			return TryGetLicenseXml(license, out string licenseXml)
				   && TryReadXmlFile(licenseXml, out XmlDocument licenseFile)
				   && ValidateSignature(licenseFile.InnerXml)
				   && TryGetCertContentFromXml(licenseFile, out byte[] certContent)
				   && this.certificateChainValidationService.VerifyCertificateChain(certContent);
		}

		/// <summary>
		/// The bytes are decoded as UTF-8; empty or whitespace-only content counts as no license.
		/// </summary>
		private bool TryGetLicenseXml(ILicenseModel license, out string licenseXml)
		{
			byte[] licenseData = license?.Data;
			licenseXml = licenseData != null && !licenseData.IsEmpty() ? Encoding.UTF8.GetString(licenseData) : null;
			return !string.IsNullOrWhiteSpace(licenseXml);
		}

		private bool ValidateSignature(string xmlContent)
		{
			bool valid = this.xmlSignatureValidationService.ValidateXml(xmlContent, LicenseSignatureValidationService.AllowedSignatures);
			if (!valid)
			{
				LicenseSignatureValidationService.Log.Warn("Failed to verify license signature.");
			}

			return valid;
		}

		private bool TryReadXmlFile(string xmlContent, out XmlDocument licenseFile)
		{
			try
			{
				// Whitespace is kept because any change to it would make the signed content differ
				// from what was signed.
				licenseFile = new XmlDocument {PreserveWhitespace = true};
				licenseFile.LoadXml(xmlContent);

				return true;
			}
			catch (Exception e)
			{
				LicenseSignatureValidationService.Log.Error("Failed to read XML file.\n" + e.Message);
				licenseFile = null;
				return false;
			}
		}

		private bool TryGetCertContentFromXml(XmlDocument licenseFile, out byte[] certContent)
		{
			// Only the first X509Certificate element in the XML-DSig namespace is used; any
			// further ones are ignored.
			XmlNodeList x509CertificateNodes = licenseFile.GetElementsByTagName(LicenseSignatureValidationService.CertificateNodeName, "http://www.w3.org/2000/09/xmldsig#");
			string certContentBase64 = x509CertificateNodes != null && x509CertificateNodes.Count > 0 ? x509CertificateNodes[0].InnerText : null;
			// Invalid Base64 throws FormatException here, which is not caught inside this method.
			certContent = certContentBase64 != null && !string.IsNullOrWhiteSpace(certContentBase64) ? Convert.FromBase64String(certContentBase64) : null;
			if (certContent == null || certContent.IsEmpty())
			{
				LicenseSignatureValidationService.Log.Error("Error validating certificate chain. No certificate found");
				return false;
			}

			return true;
		}
	}
}

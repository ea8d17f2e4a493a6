/*
 * Turns license bytes into a parsed and validated license model. Create(project, stream) first
 * copies the whole stream into a new FileModel whose id lies under the project's licenses path,
 * while Create(IFileModel) starts from an existing file. Both paths run through CreateLicense. It
 * picks a parser by file version, parses the file, checks the signature, and then checks the
 * required fields. The result carries the parsed model even when Success is false.
 */
namespace Selsatia.Sollemex.Core.Licensing
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Licensing;
    using Selsatia.Sollemex.Core.Contracts.Projects;
    using Selsatia.Sollemex.Resources;
    using Selsatia.Sollemex.Universal.Logging;
    using log4net;
    using Newtonsoft.Json;

    public class LicenseModelFactory : ILicenseModelFactory
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(LicenseModelFactory));

        /// <summary>
        /// Pairs each field rule with the resource message reported when that rule fails.
        /// ValidateLicense stops at the first rule that fails, so at most one message comes back.
        /// </summary>
        private static readonly IDictionary<Predicate<ILicenseModel>, string> Validations = new[]
        {
            new { Check = new Predicate<ILicenseModel>(license => license != null), Message = Resources.LicenseValidationFileNotValid },
            new { Check = new Predicate<ILicenseModel>(license => !string.IsNullOrWhiteSpace(license.Vendor)), Message = Resources.LicenseValidationVendorMissing },
            new { Check = new Predicate<ILicenseModel>(license => !string.IsNullOrWhiteSpace(license.Domain)), Message = Resources.LicenseValidationDomainMissing },
            new { Check = new Predicate<ILicenseModel>(license => !string.IsNullOrWhiteSpace(license.Feature)), Message = Resources.LicenseValidationFeatureMissing },
            new { Check = new Predicate<ILicenseModel>(license => !string.IsNullOrWhiteSpace(license.Mac.ToString())), Message = Resources.LicenseValidationMacAddressMissing },
            new { Check = new Predicate<ILicenseModel>(license => !string.IsNullOrWhiteSpace(license.Uuid)), Message = Resources.LicenseValidationUuidMissing },
            new { Check = new Predicate<ILicenseModel>(license => license.CreationDate.HasValue), Message = Resources.LicenseValidationCreationDateMissing },
        }.ToDictionary(entry => entry.Check, entry => entry.Message);

        private readonly ILicenseSignatureValidationService licenseSignatureValidationService;
        private readonly ILicenseParserFactory licenseParserFactory;

        public LicenseModelFactory(ILicenseParserFactory licenseParserFactory, ILicenseSignatureValidationService licenseSignatureValidationService)
        {
            this.licenseParserFactory = licenseParserFactory;
            this.licenseSignatureValidationService = licenseSignatureValidationService;
        }

        public ILicenseCreationResult Create(IProjectModel project, Stream licenseStream)
        {
            var file = this.GetLicenseFile(licenseStream);
            // The id is built from the project's URI string and the Licenses qualified name, so
            // the imported file is addressed under that project.
            var importedModel = new FileModel(Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IdObject.CreateNewId(project.Id.UriString, Universal.Types.QualifiedName.Licenses))
            {
                Data = file
            };

            // fromModel takes its default of false, so a failure text is returned in Message.
            return this.CreateLicense(importedModel);
        }

        public ILicenseCreationResult Create(IFileModel rawFile)
        {
            // Both public paths pass false, so the log-only branch of ValidateLicense is not
            // reached from them.
            return this.CreateLicense(rawFile, false);
        }

        private ILicenseCreationResult CreateLicense(IFileModel rawFile, bool fromModel = false)
        {
            var parserInterface = licenseParserFactory.GetParserByVersion(rawFile);
            // When no parser fits the file's version, the null-conditional call yields a null
            // model, and that null goes on to validation.
            var licenseModel = parserInterface?.Parse(rawFile);

            // Content is filled whether or not validation passed, and Message is empty on success.
            return new LicenseCreationResult { Success = this.ValidateLicense(licenseModel, fromModel, out var message), Message = message, Content = licenseModel };
        }

        /// <summary>
        /// When logOnly is true, a field-rule failure is logged and message is set to empty. When
        /// it is false, that text is returned to the caller instead. Signature failures are logged
        /// in both cases.
        /// </summary>
        private bool ValidateLicense(ILicenseModel license, bool logOnly, out string message)
        {
            // The signature is checked before any field rule. A wrongly signed file therefore
            // reports only the generic validation-failed text, even if its fields are also
            // missing.
            if (!this.ValidateLicenseSignature(license, out var validationMessage))
            {
                Log.Error(validationMessage);
                message = logOnly ? string.Empty : validationMessage;
                return false;
            }

            foreach (var validation in Validations)
            {
                if (validation.Key.Invoke(license))
                {
                    continue;
                }

                if (logOnly)
                {
                    Log.Error(validation.Value);
                    message = string.Empty;
                }
                else
                {
                    message = validation.Value;
                }

                return false;
            }

            message = string.Empty;
            return true;
        }

        private bool ValidateLicenseSignature(ILicenseModel license, out string validationMessage)
        {
            if (this.licenseSignatureValidationService.ValidateLicenseSignature(license))
            {
                validationMessage = string.Empty;
                return true;
            }

            validationMessage = Resources.LicenseValidationFailed;
            return false;
        }

        private byte[] GetLicenseFile(Stream stream)
        {
            using (var binaryReader = new BinaryReader(stream))
            {
                // Reads stream.Length bytes from the current position, so the stream must report a
                // length. Disposing the BinaryReader also closes the caller's stream.
                return binaryReader.ReadBytes((int)stream.Length);
            }
        }
    }
}

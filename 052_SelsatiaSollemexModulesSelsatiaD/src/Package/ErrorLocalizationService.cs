/*
 * Turns a device error code or error message into localized text for one package, using the error
 * models in the package's localized device model. A message is first tried as a code and then
 * through the first bracketed hex token it contains. If the package's model has no error models at
 * all, message lookup can fall back to fixed resource strings. Action text is looked up only by
 * code. Each result carries the text and a success flag that is true exactly when text was found.
 */
using System;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Selsatia.Sollemex.Core.Contracts.Package;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package
{
    public class ErrorLocalizationService : IErrorLocalizationService
    {
        /// <summary>
        /// Matches "[0x" then one or more hex digits then "]"; for example, "Write failed [0x1A] on
        /// bus" yields "[0x1A]".
        /// </summary>
        private static readonly Regex CodeIdentifier = new Regex(@"\[0x[A-Fa-f0-9]+\]");

        private readonly ILocalizationService localizationService;

        public ErrorLocalizationService(ILocalizationService localizationService)
        {
            this.localizationService = localizationService;
        }

        public async Task<IErrorLocalizationResult> GetLocalizedMessageOrDefaultAsync(string packageId, SelsatiaDeviceErrorType contextType, string codeOrMessage, bool evaluateFallback = true)
        {
            // The null-conditional makes Errors null when the package has no device model, which
            // the branches below depend on.
            var localizedErrorTypes = (await this.localizationService.GetPackageDeviceModelAsync(packageId).ConfigureAwait(false))?.Errors;
            string text = null;
            // Taken only when an error model exists for this context type; if Errors itself is
            // null, the whole expression is null and only the fallback can answer.
            if (localizedErrorTypes?[contextType] != null)
            {
                // Code lookup wins, so "0x1A" passed directly hits the same entry as a message
                // containing "[0x1A]".
                text = this.GetLocalizedMessageFromCode(localizedErrorTypes[contextType], codeOrMessage) ?? this.GetLocalizedMessageFromMessage(localizedErrorTypes[contextType], codeOrMessage);
            }
            else if (evaluateFallback)
            {
                // The fallback runs only when the type-specific model is missing, and it gives
                // text only if the whole Errors collection is null.
                text = this.EvaluateLegacyDevicesFallback(localizedErrorTypes, codeOrMessage);
            }

            // A null text means failure; callers get a result object rather than null.
            return new ErrorLocalizationResult { LocalizationSucceeded = text != null, LocalizedText = text };
        }

        public async Task<IErrorLocalizationResult> GetLocalizedActionOrDefaultAsync(string packageId, SelsatiaDeviceErrorType contextType, string code, bool evaluateFallback = true)
        {
            var localizedErrorTypes = (await this.localizationService.GetPackageDeviceModelAsync(packageId).ConfigureAwait(false))?.Errors;
            string text = null;
            if (localizedErrorTypes?[contextType] != null)
            {
                text = this.GetLocalizedActionFromCode(localizedErrorTypes[contextType], code);
            }

            return new ErrorLocalizationResult { LocalizationSucceeded = text != null, LocalizedText = text };
        }

        private string GetLocalizedMessageFromCode(IPackageErrorTypeModel errorTypes, string code)
        {
            return errorTypes[code]?.Value;
        }

        private string GetLocalizedActionFromCode(IPackageErrorTypeModel errorTypes, string code)
        {
            return errorTypes[code]?.Action;
        }

        private string GetLocalizedMessageFromMessage(IPackageErrorTypeModel errorTypes, string message)
        {
            var errorCode = this.ExtractErrorCodeFromMessage(message);
            // Drops the first and last characters, so "[0x1A]" becomes the lookup key "0x1A".
            errorCode = errorCode?.Length > 2 ? errorCode.Substring(1, errorCode.Length - 2) : errorCode;
            // No bracketed token in the message ends the lookup with no text.
            if (string.IsNullOrWhiteSpace(errorCode))
            {
                return null;
            }

            return this.GetLocalizedMessageFromCode(errorTypes, errorCode);
        }

        private string ExtractErrorCodeFromMessage(string errorMessage)
        {
            if (errorMessage == null)
            {
                return null;
            }

            var matchCollection = CodeIdentifier.Matches(errorMessage);

            // Only the first token counts; in "[0x01] then [0x02]" the key is "0x01".
            return matchCollection.Count > 0 ? matchCollection[0].Value : null;
        }

        private string EvaluateLegacyDevicesFallback(IPackageErrorTypesModel localizedErrorTypes, string errorCode)
        {
            // Any existing error collection, even one without this context type, suppresses the
            // legacy resources.
            if (localizedErrorTypes != null)
            {
                return null;
            }

            // "114" maps to the ConfigurationLocked resource; every other input, null included,
            // maps to DeviceNotAvailable.
            switch (errorCode)
            {
                case "114":
                    return Resources.Resources.ConfigurationLocked;
                default:
                    return Resources.Resources.DeviceNotAvailable;
            }
        }

        private class ErrorLocalizationResult : IErrorLocalizationResult
        {
            public bool LocalizationSucceeded { get; set; }

            public string LocalizedText { get; set; }
        }
    }
}

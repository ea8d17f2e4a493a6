/*
 * Turns device error reports into user-facing text by asking an error localization service for a
 * package-specific translation, falling back to the original wording when none is found. Three
 * public overloads cover GDS response errors, HTTP client results and XML-RPC device exceptions,
 * and each uses its own error type and lookup key. For GDS errors the text goes through a two-step
 * chain, first the error text and then the numeric code, while the hint gets a single lookup. The
 * result is a new error object, and the input is left as it was.
 */
using System.Threading.Tasks;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Responses;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Universal.Http;
using Selsatia.Sollemex.Universal.Logging;
using log4net;

namespace Selsatia.Sollemex.Core.Device
{
    public class DeviceErrorHelper : IDeviceErrorHelper
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(DeviceErrorHelper));

        private readonly IErrorLocalizationService localizationService;

        public DeviceErrorHelper(IErrorLocalizationService errorLocalizationService)
        {
            this.localizationService = errorLocalizationService;
        }

        /// <summary>
        /// Awaits the text lookup and then the hint lookup, one after the other. A null error is
        /// logged and yields null instead of an exception. For example, if the text lookup fails,
        /// code 42 localizes and the hint lookup fails, the result has the localized code message
        /// as Text, the original hint as Hint, and Code 42.
        /// </summary>
        public async Task<IGdsResponseError> GetLocalizedError(IGdsResponseError gdsResponseError, string packageId)
        {
            if (gdsResponseError != null)
            {
                var localizedText = await GetLocalizedTextOrDefault(gdsResponseError, packageId).ConfigureAwait(false);
                var localizedHint = await LocalizeHint(gdsResponseError, packageId).ConfigureAwait(false);
                // An empty or null original hint appears in the log as the literal "hint is null".
                Log.Debug($"Localization of gds response error: ({gdsResponseError.Code}) ({gdsResponseError.Text} -> {localizedText}) ({(string.IsNullOrEmpty(gdsResponseError.Hint) ? "hint is null" : gdsResponseError.Hint)} -> {localizedHint}");
                return new LocalizedGdsResponseError
                {
                    Hint = localizedHint,
                    Text = localizedText,
                    Code = gdsResponseError.Code
                };
            }

            Log.Error("Trying to localize an empty gds response error");
            return null;
        }

        /// <summary>
        /// httpClientResult must not be null, because its Information and Level are read
        /// unconditionally. On success a new result keeps the original Level with the localized
        /// text; otherwise the same instance is returned.
        /// </summary>
        public async Task<HttpClientResult> GetLocalizedError(HttpClientResult httpClientResult, string packageId)
        {
            var result = await localizationService.GetLocalizedMessageOrDefaultAsync(packageId, SelsatiaDeviceErrorType.Gds, httpClientResult.Information).ConfigureAwait(false);
            if (result.LocalizationSucceeded)
            {
                return new HttpClientResult(httpClientResult.Level, result.LocalizedText);
            }

            return httpClientResult;
        }

        /// <summary>
        /// The fault code, converted to a string, is the key under the XmlRpc type, and
        /// evaluateFallback is false. If the lookup fails or the exception is null, this returns
        /// Faultstring, which is null for a null exception.
        /// </summary>
        public async Task<string> GetLocalizedError(IXmlRpcGipsDeviceException xmlRpcException, string packageId)
        {
            if (xmlRpcException != null)
            {
                var result = await localizationService.GetLocalizedMessageOrDefaultAsync(packageId, SelsatiaDeviceErrorType.XmlRpc, xmlRpcException.Faultcode.ToString(), evaluateFallback: false).ConfigureAwait(false);
                if (result.LocalizationSucceeded)
                {
                    Log.Info("Localized xml rpc exception text: " + result.LocalizedText);
                    return result.LocalizedText;
                }
            }

            return xmlRpcException?.Faultstring;
        }

        /// <summary>
        /// The fallback order is localized text, then localized error code, then raw error text.
        /// The failed result from LocalizeErrorCode carries an empty string, so the last step reads
        /// the original Text through UseErrorText rather than taking that result's Text.
        /// </summary>
        private async Task<string> GetLocalizedTextOrDefault(IGdsResponseError gdsResponseError, string packageId)
        {
            var localizedText = await LocalizeText(gdsResponseError, packageId).ConfigureAwait(false);
            if (localizedText.Failed)
            {
                var localizedErrorCode = await LocalizeErrorCode(gdsResponseError, packageId).ConfigureAwait(false);
                if (localizedErrorCode.Failed)
                {
                    return UseErrorText(gdsResponseError);
                }

                return localizedErrorCode.Text;
            }

            return localizedText.Text;
        }

        private string UseErrorText(IGdsResponseError gdsResponseError) => gdsResponseError.Text;

        private async Task<DeviceErrorHelperResult> LocalizeErrorCode(IGdsResponseError gdsResponseError, string packageId)
        {
            // The key is the integer Code as a string, so code 1001 is looked up as "1001". For a
            // null error the key becomes null.
            var innerResult = await localizationService.GetLocalizedMessageOrDefaultAsync(packageId, SelsatiaDeviceErrorType.GdsApi, gdsResponseError?.Code.ToString()).ConfigureAwait(false);
            if (innerResult.LocalizationSucceeded)
            {
                return DeviceErrorHelperResult.CreateValidLocalizationResult(innerResult.LocalizedText);
            }

            return DeviceErrorHelperResult.CreateFailedResult(string.Empty);
        }

        private async Task<DeviceErrorHelperResult> LocalizeText(IGdsResponseError gdsResponseError, string packageId)
        {
            var innerResult = await localizationService.GetLocalizedMessageOrDefaultAsync(packageId, SelsatiaDeviceErrorType.Gds, gdsResponseError?.Text).ConfigureAwait(false);
            if (innerResult.LocalizationSucceeded)
            {
                return DeviceErrorHelperResult.CreateValidLocalizationResult(innerResult.LocalizedText);
            }

            return DeviceErrorHelperResult.CreateFailedResult(gdsResponseError?.Text);
        }

        /// <summary>
        /// Unlike the text, the hint has no code-based fallback. It is either localized or returned
        /// unchanged, null included.
        /// </summary>
        private async Task<string> LocalizeHint(IGdsResponseError gdsResponseError, string packageId)
        {
            var result = await localizationService.GetLocalizedMessageOrDefaultAsync(packageId, SelsatiaDeviceErrorType.Gds, gdsResponseError?.Hint).ConfigureAwait(false);
            if (result.LocalizationSucceeded)
            {
                return result.LocalizedText;
            }

            return gdsResponseError?.Hint;
        }

        private class LocalizedGdsResponseError : IGdsResponseError
        {
            public int Code { get; set; }
            public string Text { get; set; }
            public string Hint { get; set; }
        }

        /// <summary>
        /// Failed is the only marker of lookup success. Text holds the localized text, or whatever
        /// fallback the creating method supplied.
        /// </summary>
        private class DeviceErrorHelperResult
        {
            public bool Failed { get; private set; }

            public string Text { get; private set; }

            public static DeviceErrorHelperResult CreateValidLocalizationResult(string localizedText) => new DeviceErrorHelperResult() { Text = localizedText, Failed = false };

            public static DeviceErrorHelperResult CreateFailedResult(string unlocalizedText) => new DeviceErrorHelperResult() { Text = unlocalizedText, Failed = true };
        }
    }
}

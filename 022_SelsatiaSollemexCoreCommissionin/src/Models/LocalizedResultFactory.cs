/*
 * Turns three kinds of device-communication outcome into a message text for the user: GDS response
 * errors, HTTP client results and XML-RPC device exceptions. Successful outcomes give an empty
 * string without calling the localizer; the other cases await the injected error helper for the
 * given device package.
 */
using System.Threading.Tasks;
using Selsatia.Sollemex.Core.Commissioning.Interfaces;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Responses;
using Selsatia.Sollemex.Universal.Http;
using Selsatia.Sollemex.Universal.Logging;

namespace Selsatia.Sollemex.Core.Commissioning.Models
{
    internal class LocalizedResultFactory : ILocalizedResultFactory
    {
        private readonly IDeviceErrorHelper deviceErrorLocalizer;
        private static readonly log4net.ILog Log = EnUsLogManager.GetLogger(typeof(LocalizedResultFactory));

        public LocalizedResultFactory(IDeviceErrorHelper deviceErrorLocalizer)
        {
            this.deviceErrorLocalizer = deviceErrorLocalizer;
        }

        /// <summary>
        /// On failure the localized error's Text and Hint are joined with one space, so "Timeout"
        /// and "Retry later" give "Timeout Retry later"; a null result gives a single space, not an
        /// empty string.
        /// </summary>
        public async Task<string> CreateLocalizedResponse(bool sucess, IGdsResponseError responseError, string devicePackageId)
        {
            if (sucess)
            {
                return string.Empty;
            }

            Log.Info($"Gds response indicated an error: {responseError}");

            var result = await deviceErrorLocalizer.GetLocalizedError(responseError, devicePackageId).ConfigureAwait(false);
            return AggregateMessageFromError(result);
        }

        public async Task<string> CreateLocalizedResponse(bool sucess, HttpClientResult httpClientResult, string devicePackageId)
        {
            // Success and Unauthorized both give an empty message; every other level asks the
            // localizer and falls back to an empty string when no localized Information comes
            // back.
            switch (httpClientResult.Level)
            {
                case ErrorLevel.Success:
                case ErrorLevel.Unauthorized:
                    return string.Empty;
            }

            var result = await deviceErrorLocalizer.GetLocalizedError(httpClientResult, devicePackageId).ConfigureAwait(false);
            return result?.Information ?? string.Empty;
        }

        /// <summary>
        /// Unlike the other overloads, a null exception gives null rather than an empty string, so
        /// callers must tell "no error" apart from an empty message.
        /// </summary>
        public async Task<string> CreateLocalizedResponse(IXmlRpcGipsDeviceException xmlRpcGipsDeviceException, string devicePackageId)
        {
            if (xmlRpcGipsDeviceException != null)
            {
                Log.Info($"XML RPC indicated an error: {xmlRpcGipsDeviceException}");
                return await deviceErrorLocalizer.GetLocalizedError(xmlRpcGipsDeviceException, devicePackageId).ConfigureAwait(false);
            }
            return null;
        }

        private static string AggregateMessageFromError(IGdsResponseError result)
        {
            return result?.Text + " " + result?.Hint;
        }
    }
}

/*
 * Downloads a device description over HTTP, parses it and builds system properties from its
 * firmware version and health states. It returns null when the request fails.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Universal.Http;
using log4net;
using Selsatia.Sollemex.Universal.Logging;

namespace Selsatia.Sollemex.Core.GdsApi
{
    public class GdsSystemPropertiesService : IGdsSystemPropertiesService
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(GdsSystemPropertiesService));
        private readonly ISelsatiaDeviceDescriptionParser deviceDescriptionParser;
        private readonly IHttpClientAsync httpAsyncClient;

        public GdsSystemPropertiesService(ISelsatiaDeviceDescriptionParser deviceDescriptionParser, IHttpClientAsync httpAsyncClient)
        {
            this.httpAsyncClient = httpAsyncClient;
            this.deviceDescriptionParser = deviceDescriptionParser;
        }

        public async Task<IGdsSystemProperties> GetAsync(Uri deviceDescriptionUrl)
        {
            GdsSystemProperties systemProperties = null;
            // ResponseHeadersRead lets the call return once the headers arrive; the body is read
            // afterwards only when the status is a success.
            var response = await httpAsyncClient.GetAsync(deviceDescriptionUrl, HttpCompletionOption.ResponseHeadersRead, new CancellationTokenSource().Token).ConfigureAwait(false);

            // A null response and a non-success status both lead to the else branch, so the method
            // returns null.
            if (response?.IsSuccessStatusCode ?? false)
            {
                var responseBody = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                var deviceDescription = deviceDescriptionParser.Parse(responseBody);
                systemProperties = new GdsSystemProperties(deviceDescription.FirmwareVersion, deviceDescription.HealthStates);
            }
            else
            {
                Log.Debug($"Unable to get system properties from {deviceDescriptionUrl} with {httpAsyncClient}");
            }

            // The response is released on the success path and on the failure path.
            response?.Dispose();
            Log.Debug($"System properties of {deviceDescriptionUrl}:{systemProperties}");
            return systemProperties;
        }
    }
}

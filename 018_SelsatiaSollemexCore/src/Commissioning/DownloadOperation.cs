using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using log4net;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Discovery;
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using Selsatia.Sollemex.Universal.Http;
using Selsatia.Sollemex.Universal.Logging;

namespace Selsatia.Sollemex.Core.Commissioning
{
    /// <summary>
    /// Posts an exported project (or, with uploadSettings, the device settings) to the device's
    /// configuration operations. No stream means nothing to send: no request, a null result.
    /// A status outside 2xx is an error, 202 Accepted a warning.
    /// </summary>
    public class DownloadOperation : IDownloadOperation
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(DownloadOperation));
        private readonly Func<ICredentials, IHttpClientAsync> createClient;
        private readonly IDeviceResolver deviceResolver;
        private readonly IStatefulConnectionPool connectionPool;
        private readonly IRepositoryFactory repositoryFactory;

        public DownloadOperation(Func<ICredentials, IHttpClientAsync> createClient, IDeviceResolver deviceResolver, IStatefulConnectionPool connectionPool, IRepositoryFactory repositoryFactory)
        {
            this.createClient = createClient;
            this.deviceResolver = deviceResolver;
            this.connectionPool = connectionPool;
            this.repositoryFactory = repositoryFactory;
        }

        public async Task<HttpClientResult> DownloadAsync(IPhysicalDeviceModel model, Stream input, bool applicationDataReset, CancellationToken cancellationToken, bool uploadSettings = false)
        {
            if (input == null)
            {
                return null;
            }

            var connectionInfo = this.deviceResolver.GetDeviceConnectionInfo(model);
            var serviceUrl = new Uri($"{connectionInfo.ConfigurationOperationUrl}/{(uploadSettings ? "settings" : "import")}", UriKind.RelativeOrAbsolute);
            try
            {
                if (applicationDataReset)
                {
                    await this.connectionPool.GetConnection(model.DeviceId).ClearAppDataAsync(true).ConfigureAwait(false);
                }

                if (!uploadSettings)
                {
                    model.LastDownload = DateTime.UtcNow;
                    using (var repository = this.repositoryFactory.CreateRepository())
                    {
                        repository.Update(model);
                        repository.SaveChanges("DeviceDownloaded", false, new LocalizationElement(model.EntityName, false));
                    }
                }

                cancellationToken.ThrowIfCancellationRequested();
                using (var client = this.createClient(connectionInfo.Credentials))
                {
                    var request = new HttpRequestMessage(HttpMethod.Post, serviceUrl) { Content = new StreamContent(input) };
                    request.Content.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
                    var response = await client.SendAsync(request, HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);
                    var body = response.Content != null ? await response.Content.ReadAsStringAsync().ConfigureAwait(false) : string.Empty;
                    Log.InfoFormat("Commissioning download ({0} {1})[{2},{3},{4}] {5}", (int)response.StatusCode, response.StatusCode, model.MacAddress, model.DeviceId, serviceUrl, body);

                    if ((int)response.StatusCode < 200 || (int)response.StatusCode >= 300)
                    {
                        return new HttpClientResult(ErrorLevel.Error, body);
                    }

                    return response.StatusCode == HttpStatusCode.Accepted ? new HttpClientResult(ErrorLevel.Warning, body) : new HttpClientResult();
                }
            }
            catch (Exception e)
            {
                Log.Info($"[{model.MacAddress},{model.DeviceId}]", e);
                throw;
            }
        }
    }
}

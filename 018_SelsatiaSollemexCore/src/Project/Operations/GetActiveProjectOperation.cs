/*
 * Downloads the project currently running on a device over HTTP and wraps it as an imported
 * project result. GetProject resolves the device's connection info, creates an HTTP client with
 * its credentials and requests the export endpoint through GetFile, waiting only for the response
 * headers. A 200 response body is read into a stream, optionally copied to disk by CopyToDisk, and
 * passed to the factory. Other status codes and all exceptions become unsuccessful statuses
 * instead of being thrown.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Discovery;
using Selsatia.Sollemex.Core.Contracts.Http;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.Projects.Operations;
using Selsatia.Sollemex.Core.Properties;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Http;
using Selsatia.Sollemex.Universal.Interfaces.Progress;

namespace Selsatia.Sollemex.Core.Project.Operations
{
    public class GetActiveProjectOperation : IGetActiveProjectOperation
    {
        /// <summary>
        /// Limits the wait for the response headers; the body read below has its own, longer limit.
        /// </summary>
        private readonly TimeSpan requestProjectTimeout = TimeSpan.FromMinutes(value: 5);
        private readonly  TimeSpan readTimeout = TimeSpan.FromMinutes(value: 30);

        /// <summary>
        /// Format of the local date that is passed as the name suffix with a successful result.
        /// </summary>
        private const string NameSuffixFormat = "yyy-MM-dd";
        private const string ServiceUrlSuffix = "/operations/export";
        private readonly Func<ICredentials, IHttpClientAsync> httpClientAsyncCreator;
        private readonly IDeviceResolver deviceResolver;
        private readonly Func<Stream, IStreamService> createStreamService;
        private readonly IImportedProjectFactory importedProjectFactory;
        public GetActiveProjectOperation(Func<ICredentials, IHttpClientAsync> httpClientAsyncCreator, IDeviceResolver deviceResolver, Func<Stream, IStreamService> createStreamService, IImportedProjectFactory importedProjectFactory)
        {
            this.importedProjectFactory = importedProjectFactory;
            this.createStreamService = createStreamService;
            this.httpClientAsyncCreator = httpClientAsyncCreator;
            this.deviceResolver = deviceResolver;
        }

        public async Task<IImportedProject> GetProject(string deviceId, string commissioningMergeGuid, CancellationToken cancellationToken)
        {
            try
            {
                var deviceConnectionInfo = this.deviceResolver.GetDeviceConnectionInfo(deviceId);
                // The credentials are null when the device resolved to no connection info.
                using (var httpClient = httpClientAsyncCreator.Invoke(deviceConnectionInfo?.Credentials))
                {
                    var response = await GetFile(httpClient, deviceConnectionInfo, commissioningMergeGuid, cancellationToken)
                        .WithTimeoutAndException(requestProjectTimeout)
                        .ConfigureAwait(false);
                    switch (response.StatusCode)
                    {
                        case HttpStatusCode.OK:
                            // ContentLength is null when the response has no length header; the
                            // read is bounded by readTimeout and can be cancelled through the
                            // token.
                            Stream downloadedStream = await createStreamService(await response.Content.ReadAsStreamAsync().ConfigureAwait(false))
                                .ReadStreamWithTimeoutAndProgress(response.Content.Headers.ContentLength, 40_000, readTimeout, cancellationToken, null)
                                .ConfigureAwait(false);

                            // The copy runs only while the CopyRunningProject feature toggle is
                            // on; CopyToDisk swallows its own errors, so a failed copy never fails
                            // the download.
                            if (Universal.FeatureToggles.FeatureToggle.Instance["CopyRunningProject"])
                            {
                                CopyToDisk(downloadedStream);
                                if (downloadedStream.CanSeek)
                                {
                                    // CopyTo left the position at the end, so it is rewound for
                                    // the factory to read the whole project.
                                    downloadedStream.Position = 0;
                                }
                            }

                            return importedProjectFactory.CreateSuccessfulResult(ImportedProjectStatus.Success, downloadedStream, DateTime.Now.ToString(NameSuffixFormat));
                        // A 501 from the device is reported as NotCapable and a 204 as NotFound.
                        case HttpStatusCode.NotImplemented:
                            return importedProjectFactory.CreateUnsuccessfulResult(ImportedProjectStatus.NotCapable);
                        case HttpStatusCode.NoContent:
                            return importedProjectFactory.CreateUnsuccessfulResult(ImportedProjectStatus.NotFound);
                    }
                }
            }
            catch (AggregateException ex)
            {
                // An HttpRequestException wrapped in an AggregateException is treated like an
                // unwrapped one and gives NotCapable; any other inner exception gives None.
                if (ex.InnerException is HttpRequestException)
                {
                    return importedProjectFactory.CreateUnsuccessfulResult(ImportedProjectStatus.NotCapable);
                }
                
                return importedProjectFactory.CreateUnsuccessfulResult(ImportedProjectStatus.None);
            }
            catch (HttpRequestException)
            {
                return importedProjectFactory.CreateUnsuccessfulResult(ImportedProjectStatus.NotCapable);
            }
            catch (UriFormatException)
            {
                // Thrown when the export URL built in GetFile cannot be parsed, for example from a
                // malformed configuration service URL.
                return importedProjectFactory.CreateUnsuccessfulResult(ImportedProjectStatus.NotCapable);
            }
            catch (Exception)
            {
                return importedProjectFactory.CreateUnsuccessfulResult(ImportedProjectStatus.None);
            }
            
            // Reached only for status codes other than 200, 204 and 501.
            return importedProjectFactory.CreateUnsuccessfulResult(ImportedProjectStatus.NotAvailable);
        }

        /// <summary>
        /// Best-effort copy of the downloaded stream into the configured folder; it returns
        /// silently when either setting is blank and creates the folder when it is missing.
        /// </summary>
        private void CopyToDisk(Stream stream)
        {
            try
            {
                var targetDir = Settings.Default.ExportRunningProjectPath;
                var targetFile = Settings.Default.ExportRunningProjectFileName;
                if (string.IsNullOrWhiteSpace(targetDir) || string.IsNullOrWhiteSpace(targetFile))
                {
                    return;
                }

                var dirInfo = new System.IO.DirectoryInfo(targetDir);
                if (!dirInfo.Exists)
                {
                    dirInfo.Create();
                }

                // Any "{0}" in the file name becomes the current UTC time in invariant general
                // format, MM/dd/yyyy HH:mm:ss, with slashes turned into underscores and colons
                // into hyphens, giving MM_dd_yyyy HH-mm-ss; FileMode.Create overwrites a file of
                // the same name.
                using (var fileStream = new System.IO.FileStream(System.IO.Path.Combine(targetDir, targetFile.Replace("{0}", DateTime.UtcNow.ToString("G", System.Globalization.DateTimeFormatInfo.InvariantInfo).Replace('/', '_').Replace(':', '-'))), System.IO.FileMode.Create))
                {
                    stream.CopyTo(fileStream);
                }
            }
            catch (Exception)
            {
                // don't leak exception outside
            }
        }

        /// <summary>
        /// Adds commissioningGuid as a query parameter only when a GUID is given, keeping any
        /// existing query. ResponseHeadersRead lets the task complete once the headers arrive, so
        /// the body is streamed later instead of being buffered here.
        /// </summary>
        private Task<HttpResponseMessage> GetFile(IHttpClientAsync httpClient,
            IDeviceConnectionInfo deviceConnectionInfo, string commissioningMergeGuid, CancellationToken cancellationToken)
        {
            var operationServiceUrl = new UriBuilder(new Uri($"{deviceConnectionInfo?.ConfigurationServiceUrl}{ServiceUrlSuffix}", UriKind.RelativeOrAbsolute));
            if (!string.IsNullOrEmpty(commissioningMergeGuid))
            {
                var queryString = HttpUtility.ParseQueryString(operationServiceUrl.Query);
                queryString["commissioningGuid"] = commissioningMergeGuid;
                operationServiceUrl.Query = queryString.ToString();
            }

            return httpClient.GetAsync(operationServiceUrl.Uri, HttpCompletionOption.ResponseHeadersRead, cancellationToken);
        }
    }
}

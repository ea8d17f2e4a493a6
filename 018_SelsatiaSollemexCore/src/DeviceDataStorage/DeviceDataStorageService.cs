/*
 * Downloads and uploads a device's single project backup over HTTP, under the device's project
 * save URI. GetProject first fetches info.xml, lets the shared parser extract the project file
 * name and store date, then fetches that file and wraps it in an IImportedProject. SaveProject
 * uploads a freshly generated info.xml before the project content. Failures are turned into a
 * status value or an HttpClientResult instead of being thrown.
 */
namespace Selsatia.Sollemex.Core.DeviceDataStorage
{
    using System;
    using System.IO;
    using System.Net;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.Threading;
    using System.Threading.Tasks;
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Core.Contracts.Discovery;
    using Selsatia.Sollemex.Core.Contracts.Http;
    using Selsatia.Sollemex.Core.Interfaces.DeviceDataStorage;
    using Selsatia.Sollemex.Universal.Extensions;
    using Selsatia.Sollemex.Universal.Helper;
    using Selsatia.Sollemex.Universal.Http;
    using Selsatia.Sollemex.Universal.Model;
    
    public class DeviceDataStorageService : IDeviceDataStorageService
    {
        private readonly Func<ICredentials, IHttpClientAsync> httpClientAsyncCreator;
        private readonly IDeviceResolver deviceResolver;
        private readonly IDeviceDataStorageInfoXmlParser deviceDataStorageInfoXmlParser;
        private readonly Func<Stream, IStreamService> createStreamService;
        private readonly IImportedProjectFactory importedProjectFactory;
        /// <summary>
        /// Applies to both downloads and their stream reads in GetProject; the uploads in
        /// SaveProject pass only the cancellation token.
        /// </summary>
        private readonly TimeSpan httpTimeout = new TimeSpan(0, 0, 10); // 10 seconds

        public DeviceDataStorageService(
            Func<ICredentials, IHttpClientAsync> httpClientAsyncCreator,
            IDeviceResolver deviceResolver,
            IDeviceDataStorageInfoXmlParser deviceDataStorageInfoXmlParser,
            Func<Stream, IStreamService> createStreamService,
            IImportedProjectFactory importedProjectFactory)
        {
            this.importedProjectFactory = importedProjectFactory;
            this.createStreamService = createStreamService;
            this.httpClientAsyncCreator = httpClientAsyncCreator;
            this.deviceResolver = deviceResolver;
            this.deviceDataStorageInfoXmlParser = deviceDataStorageInfoXmlParser;
        }
        
        /// <summary>
        /// Returns requested Project 1:1 as stream
        /// </summary>
        /// <param name="deviceId">The id of the device which the caller wants to query</param>
        /// <returns>A object which represents the project. Check ImportStatus for erroneous case.</returns>
        public async Task<IImportedProject> GetProject(string deviceId, CancellationToken cancellationToken)
        {
            // Exceptions map to statuses in the catch blocks below. Every path that does not
            // return a success or a catch result, including an info.xml without a usable FileName
            // or a non-OK project download, ends in NotFound.
            try
            {
                var deviceConnectionInfo = deviceResolver.GetDeviceConnectionInfo(deviceId);

                // Each GetProject call creates its own client from the device's credentials and
                // disposes it when both requests are done.
                using (var httpClient = httpClientAsyncCreator.Invoke(deviceConnectionInfo.Credentials))
                {
                    var projectInfoFile = await GetFile(
                            httpClient,
                            deviceConnectionInfo,
                            DeviceDataStorageInfoXmlParser.DataStoreInfoFileName,
                            cancellationToken)
                        .WithTimeoutAndException(httpTimeout)
                        .ConfigureAwait(false);

                    // Only a non-OK info.xml maps to NotFound; other failures fall
                    // through to the final return.
                    if (projectInfoFile.StatusCode == HttpStatusCode.OK)
                    {
                        // The value 40000 and the 10-second timeout are passed straight to the
                        // stream service. The result is awaited here because Parse needs a
                        // finished stream.
                        var projectInfoFileStream = await createStreamService(await projectInfoFile.Content.ReadAsStreamAsync().ConfigureAwait(false)).ReadStreamWithTimeoutAndProgress(projectInfoFile.Content.Headers.ContentLength, 40000, httpTimeout, cancellationToken, null).ConfigureAwait(false);

                        // Parse fills the parser's properties, which the next lines read. A parse
                        // problem leaves the file name null, which skips the second download.
                        deviceDataStorageInfoXmlParser.Parse(projectInfoFileStream);
                        if (!string.IsNullOrEmpty(deviceDataStorageInfoXmlParser.ParsedProject1FileName))
                        {
                            // The name read from the device's own info.xml is appended as a path
                            // segment to the same save URI used for info.xml.
                            var projectFile = await GetFile(
                                    httpClient,
                                    deviceConnectionInfo,
                                    deviceDataStorageInfoXmlParser.ParsedProject1FileName,
                                    cancellationToken)
                                .WithTimeoutAndException(httpTimeout)
                                .ConfigureAwait(false);

                            if (projectFile.StatusCode == HttpStatusCode.OK)
                            {
                                var projectFileStream = createStreamService(await projectFile.Content.ReadAsStreamAsync().ConfigureAwait(false)).ReadStreamWithTimeoutAndProgress(projectFile.Content.Headers.ContentLength, 40000, httpTimeout, cancellationToken, null);

                                // StoreTimeSuffix may be null when the store date could not be
                                // parsed.
                                return importedProjectFactory.CreateSuccessfulResult(ImportedProjectStatus.Success, await projectFileStream.ConfigureAwait(false), deviceDataStorageInfoXmlParser.StoreTimeSuffix);
                            }
                        }
                    }
                    else
                    {
                        return importedProjectFactory.CreateUnsuccessfulResult(ImportedProjectStatus.NotFound);
                    }
                }
            }
            catch (AggregateException ae)
            {
                // Failures raised inside a task can arrive wrapped. Only an HttpRequestException
                // as the direct inner exception counts as a connection problem.
                var httpRequestException = ae.InnerException as HttpRequestException;
                if (httpRequestException != null)
                {
                    return importedProjectFactory.CreateUnsuccessfulResult(ImportedProjectStatus.ConnectionException);
                }

                return importedProjectFactory.CreateUnsuccessfulResult(ImportedProjectStatus.None);
            }
            catch (HttpRequestException)
            {
                return importedProjectFactory.CreateUnsuccessfulResult(ImportedProjectStatus.ConnectionException);
            }
            catch (UriFormatException)
            {
                // A malformed save URI is reported as a connection problem, like an HTTP failure.
                return importedProjectFactory.CreateUnsuccessfulResult(ImportedProjectStatus.ConnectionException);
            }
            catch (Exception)
            {
                // This also catches cancellation and timeout exceptions, since they are neither
                // HTTP nor URI errors, so they yield None.
                return importedProjectFactory.CreateUnsuccessfulResult(ImportedProjectStatus.None);
            }

            return importedProjectFactory.CreateUnsuccessfulResult(ImportedProjectStatus.NotFound);
        }

        /// <summary>
        /// The order is fixed: info.xml is uploaded first, and an Error result for it stops before
        /// the project content is sent. Any exception, including one from the resolver, becomes a
        /// Fatal result carrying its message.
        /// </summary>
        public async Task<HttpClientResult> SaveProject(IPhysicalDeviceModel device, Stream content, CancellationToken cancellationToken)
        {
            try
            {
                var deviceConnectionInfo = deviceResolver.GetDeviceConnectionInfo(device);
                // The descriptor always names Project1FileName, which matches the name the content
                // is stored under below.
                using (var infoXmlStream = deviceDataStorageInfoXmlParser.SerializeToMemoryStream())
                {
                    var infoXmlHttpResult = await SendFile(infoXmlStream, cancellationToken, deviceConnectionInfo, DeviceDataStorageInfoXmlParser.DataStoreInfoFileName);
                    if (infoXmlHttpResult.Level == ErrorLevel.Error)
                    {
                        return infoXmlHttpResult;
                    }
                }

                // The Stopwatch helper wraps only the project upload, not the info.xml upload.
                using (new Stopwatch("Project Backup Upload", true))
                {
                    return await SendFile(content, cancellationToken, deviceConnectionInfo, DeviceDataStorageInfoXmlParser.Project1FileName);
                }
            }
            catch (Exception ex)
            {
                return new HttpClientResult(ErrorLevel.Fatal, ex.Message);
            }
        }
        
        /// <summary>
        /// DELETE targets ProjectSaveUri itself rather than a file under it. Only 200 OK counts as
        /// Information, and any other status becomes Error with the reason phrase.
        /// </summary>
        [Obsolete("Not currently used")]
        public async Task<HttpClientResult> DeleteProject(string deviceId, CancellationToken cancellationToken)
        {
            try
            {
                var deviceConnectionInfo = deviceResolver.GetDeviceConnectionInfo(deviceId);

                using (var httpClient = httpClientAsyncCreator.Invoke(deviceConnectionInfo.Credentials))
                {
                    var request = new HttpRequestMessage(HttpMethod.Delete, deviceConnectionInfo.ProjectSaveUri);

                    var response = await httpClient.SendAsync(
                        request,
                        HttpCompletionOption.ResponseContentRead,
                        cancellationToken);
                    
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        return new HttpClientResult(ErrorLevel.Information, response.ReasonPhrase);
                    }

                    return new HttpClientResult(ErrorLevel.Error, response.ReasonPhrase);
                }
            }
            catch (Exception ex)
            {
                return new HttpClientResult(ErrorLevel.Fatal, ex.Message);
            }
        }

        /// <summary>
        /// Sends one PUT per call with its own client, so SaveProject opens two clients. Exceptions
        /// are not caught here and reach SaveProject's handler.
        /// </summary>
        private async Task<HttpClientResult> SendFile(Stream content, CancellationToken cancellationToken,
            IDeviceConnectionInfo deviceConnectionInfo, string fileName)
        {
            using (var httpClient = httpClientAsyncCreator.Invoke(deviceConnectionInfo.Credentials))
            {
                var restFileUri = RestUri.FromUri(deviceConnectionInfo.ProjectSaveUri).Append(fileName);
                var request = new HttpRequestMessage(HttpMethod.Put, restFileUri);
                request.Content = new StreamContent(content);
                // The body is sent as raw bytes whatever the file holds, XML or project archive.
                request.Content.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");

                var response = await httpClient.SendAsync(request, HttpCompletionOption.ResponseContentRead, cancellationToken);
                // Only 200 OK counts as success. A 201 or 204 reply, for example, comes back as
                // Error with its reason phrase.
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    return new HttpClientResult(ErrorLevel.Information, response.ReasonPhrase);
                }

                return new HttpClientResult(ErrorLevel.Error, response.ReasonPhrase);
            }
        }
        
        /// <summary>
        /// The task is returned without awaiting so the caller's WithTimeoutAndException wrapper
        /// governs it.
        /// </summary>
        private Task<HttpResponseMessage> GetFile(IHttpClientAsync httpClient,
            IDeviceConnectionInfo deviceConnectionInfo, string fileName, 
            CancellationToken cancellationToken)
        {
            var restFileUri = RestUri.FromUri(deviceConnectionInfo.ProjectSaveUri).Append(fileName);

            // ResponseHeadersRead completes once headers arrive, so the status can be checked
            // before the body is read as a stream by the caller.
            return httpClient.GetAsync(
                restFileUri,
                HttpCompletionOption.ResponseHeadersRead,
                cancellationToken);
        }
    }
}

/*
 * Sends a project export request to the currently selected service and returns the response body
 * as a readable stream. ExportAsync builds the target from the service's base URI plus
 * operations/export. It turns the given (URL, recursive) pairs into a text body with
 * CreatePostBody and posts it through one HTTP client. That client is created in the constructor
 * and reused by every call. A success status yields a rewound in-memory copy of the body.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Universal.Http;
using Selsatia.Sollemex.Universal.Model;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Selsatia.Sollemex.Core.Export
{
    public class DataExportService : IDataExportService
    {
        private readonly IHttpClientAsync asyncClient;
        private readonly ICurrentSelectedServiceProvider currentSelectedService;

        public DataExportService(
            Func<ICredentials, IHttpClientAsync> asyncClientCreator,
            ICurrentSelectedServiceProvider currentSelectedService)
        {
            this.currentSelectedService = currentSelectedService;
            // The client is built once, with fixed credentials, and is shared by all later exports
            // from this instance.
            asyncClient = asyncClientCreator(new NetworkCredential("obvobex", string.Empty));
        }

        public async Task<Stream> ExportAsync(IEnumerable<Tuple<string, bool>> exportUrls)
        {
            var serviceUrl = currentSelectedService.BaseUri.AbsoluteUri;
            var operationUrl = BuildOperationUrl(serviceUrl);
            var body = CreatePostBody(exportUrls);

            // The whole body is copied into memory here, so the returned stream can be read after
            // the HTTP call has finished.
            Stream outStream = new MemoryStream();
            var request =
               new HttpRequestMessage(HttpMethod.Post, operationUrl)
               {
                   Content = new StringContent(body)
               };

            var response = await asyncClient
                .SendAsync(request, HttpCompletionOption.ResponseHeadersRead, CancellationToken.None)
                .ConfigureAwait(false);
            if (response.IsSuccessStatusCode)
            {
                await response.Content.CopyToAsync(outStream).ConfigureAwait(false);
                // Rewinding lets the caller read from the start; without it the returned stream
                // would appear empty.
                outStream.Position = 0;
                return outStream;
            }

            // A non-success status gives an exception carrying the status and the request URL.
            throw new HttpRequestException(
                $"Export request to {request.RequestUri} failed with status {(int)response.StatusCode} ({response.StatusCode}).");
        }

        private static RestUri BuildOperationUrl(string serviceUrl)
        {
            return new RestUri(serviceUrl, UriKind.RelativeOrAbsolute).Append("operations/export");
        }

        private string CreatePostBody(IEnumerable<Tuple<string, bool>> uris)
        {
            // No pairs produce an empty body. The sequence is enumerated by Any, Last and the
            // loop, so it must yield the same items each time.
            if (!uris.Any())
            {
                return string.Empty;
            }

            var postBodyContentBuilder = new StringBuilder();
            var lastUri = uris.Last();
            foreach (var uri in uris)
            {
                postBodyContentBuilder.Append(uri.Item1);
                // A bool appends as True or False, so the pairs ("a", true) and ("b", false) give
                // "a?recursive=True, b?recursive=False".
                postBodyContentBuilder
                    .Append("?recursive=")
                    .Append(uri.Item2);

                if (!uri.Equals(lastUri))
                {
                    postBodyContentBuilder.Append(", ");
                }
            }

            return postBodyContentBuilder.ToString();
        }
    }
}

using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Selsatia.Sollemex.Universal.Http
{
    /// <summary>
    /// Asynchronous HTTP client behind an interface, implemented by HttpClientAsyncWrapper.
    /// </summary>
    public interface IHttpClientAsync : IDisposable
    {
        Task<HttpResponseMessage> SendAsync(HttpRequestMessage requestMessage, HttpCompletionOption completionOption, CancellationToken cancellationToken);

        Task<HttpResponseMessage> GetAsync(Uri requestUri, HttpCompletionOption completionOption, CancellationToken cancellationToken);

        Task<HttpResponseMessage> GetAsync(Uri requestUri, DateTimeOffset? ifModifiedSince, HttpCompletionOption completionOption, CancellationToken cancellationToken);

        Task<HttpResponseMessage> PostAsync(string uri, HttpContent httpContent);

        Task<HttpResponseMessage> PutAsync(string resourceUri, HttpContent content);
    }
}

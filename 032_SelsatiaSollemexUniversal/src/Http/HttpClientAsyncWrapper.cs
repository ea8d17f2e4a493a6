/*
 * Wraps one HttpClient per instance behind IHttpClientAsync and forwards send, get, post and put
 * calls to it. Each constructor builds that client over a handler from CreateHttpClientHandler.
 * The handler carries the given credentials and turns the proxy off only when the settings ask to
 * ignore it for device communication and the call is local. Dispose releases the client, after
 * which its calls throw ObjectDisposedException.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

namespace Selsatia.Sollemex.Universal.Http
{
	public class HttpClientAsyncWrapper : IHttpClientAsync
	{
		private readonly IApplicationSettings applicationSettings;
		private readonly HttpClient httpClient;

		/// <summary>
		/// Delegates with null credentials, so the handler sends none, and the request timeout
		/// stays infinite.
		/// </summary>
		public HttpClientAsyncWrapper(IApplicationSettings applicationSettings, bool isLocalCommunication = true) : this(null, applicationSettings, isLocalCommunication)
		{
		}

		public HttpClientAsyncWrapper(ICredentials credentials, IApplicationSettings applicationSettings, bool isLocalCommunication = true)
		{
			// The settings must be stored before the handler is built, because
			// CreateHttpClientHandler reads them.
			this.applicationSettings = applicationSettings;
			// With an infinite timeout a request ends only on completion, failure or the caller's
			// cancellation token.
			this.httpClient = new HttpClient(this.CreateHttpClientHandler(credentials, isLocalCommunication))
			                  {
				                  Timeout = Timeout.InfiniteTimeSpan
			                  };
		}

		public HttpClientAsyncWrapper(ICredentials credentials, TimeSpan timeout, AuthenticationHeaderValue authorization, IApplicationSettings applicationSettings, bool isLocalCommunication = true)
		{
			this.applicationSettings = applicationSettings;
			// The authorization given here goes into the default headers, so it is sent on every
			// request. The timeout caps each request.
			this.httpClient = new HttpClient(this.CreateHttpClientHandler(credentials, isLocalCommunication))
			                  {
				                  Timeout = timeout,
				                  DefaultRequestHeaders = { Authorization = authorization }
			                  };
		}

		public Task<HttpResponseMessage> SendAsync(HttpRequestMessage requestMessage, HttpCompletionOption completionOption, CancellationToken cancellationToken)
		{
			return this.httpClient.SendAsync(requestMessage, completionOption, cancellationToken);
		}

		public Task<HttpResponseMessage> GetAsync(Uri requestUri, HttpCompletionOption completionOption, CancellationToken cancellationToken)
		{
			return this.httpClient.GetAsync(requestUri, completionOption, cancellationToken);
		}

		public Task<HttpResponseMessage> GetAsync(Uri requestUri, DateTimeOffset? ifModifiedSince, HttpCompletionOption completionOption, CancellationToken cancellationToken)
		{
			var requestMessage = new HttpRequestMessage(HttpMethod.Get, requestUri);
			// A null date sends no If-Modified-Since header. Otherwise the time is converted to
			// UTC, so 12:00 at +02:00 is sent as 10:00 UTC.
			requestMessage.Headers.IfModifiedSince = ifModifiedSince?.UtcDateTime;
			return this.httpClient.SendAsync(requestMessage, completionOption, cancellationToken);
		}

		public void Dispose()
		{
			this.httpClient.Dispose();
		}

		public Task<HttpResponseMessage> PostAsync(string uri, HttpContent httpContent)
		{
			return this.httpClient.PostAsync(uri, httpContent);
		}

		public Task<HttpResponseMessage> PutAsync(string resourceUri, HttpContent content)
		{
			return this.httpClient.PutAsync(resourceUri, content);
		}

		private HttpClientHandler CreateHttpClientHandler(ICredentials credentials, bool isLocalCommunication)
		{
			var httpClientHandler = new HttpClientHandler
			                        {
				                        Credentials = credentials
			                        };
			// Both conditions are needed: remote calls keep the system proxy even when the setting
			// is on.
			if (this.applicationSettings.IgnoreProxyForDeviceCommunication && isLocalCommunication)
			{
				httpClientHandler.UseProxy = false;
			}
			return httpClientHandler;
		}
	}
}

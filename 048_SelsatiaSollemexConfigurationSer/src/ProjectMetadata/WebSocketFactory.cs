/*
 * Creates web socket connections to a loopback address on a configured port by passing the URI and
 * a header list to an injected construction delegate. When credentials were supplied, the list
 * holds a single authorization header built by the HTTP helper. Otherwise it is empty.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Selsatia.Sollemex.Universal.Http;
using Selsatia.Sollemex.Universal.Properties;
using KeyValuePair = System.Collections.Generic.KeyValuePair<string, string>;

namespace Selsatia.Sollemex.ConfigurationServiceClient.ProjectMetadata
{
    internal class WebSocketFactory : IWebSocketFactory
    {
        private readonly ICredentials credentials;
        private readonly IHttpHelper httpHelper;
        private readonly System.Func<string, List<KeyValuePair>, IWebSocket> createWebSocket;

        public WebSocketFactory(System.Func<string, List<KeyValuePair>, IWebSocket> createWebSocket, ICredentials credentials, IHttpHelper httpHelper)
        {
            this.createWebSocket = createWebSocket;
            this.credentials = credentials;
            this.httpHelper = httpHelper;
        }

        public IWebSocket Create()
        {
            var uri = $"ws://127.0.0.1:{Settings.Default.HostManagerLongPollingRequestPort}";

            // ToList runs the iterator now, so the headers are built at creation time and not
            // lazily by the delegate.
            return this.createWebSocket(uri, this.CreateCustomHeader(this.credentials).ToList());
        }

        private IEnumerable<KeyValuePair> CreateCustomHeader(ICredentials credentials)
        {
            if (credentials != null)
            {
                yield return this.httpHelper.CreateAuthorizationHeader(this.credentials);
            }
        }
    }
}

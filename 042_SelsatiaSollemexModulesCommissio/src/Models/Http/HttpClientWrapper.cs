using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Selsatia.Sollemex.Modules.Commissioning.Interfaces;
using Selsatia.Sollemex.Universal.Http;

namespace Selsatia.Sollemex.Modules.Commissioning.Models.Http
{
    /// <summary>
    /// Implements general used Http message sender.
    /// Provides collection of interfaces used to hand up delegates for start or events e.g. for progress
    /// </summary>
    public class HttpClientWrapper : IHttpClient
    {
        /// <summary>
        /// Created once per wrapper and reused for every request until Dispose.
        /// </summary>
        private HttpClient httpClient;
        private ICredentials credentials;
        private IHttpHelper httpHelper;

        /// <summary>
        /// The wrapper builds its own HttpClient around the given handler, and disposing it
        /// disposes that client.
        /// </summary>
        public HttpClientWrapper(HttpMessageHandler httpMessageHandler, IHttpHelper helper)
        {
            httpClient = new HttpClient(httpMessageHandler);
            httpHelper = helper;
        }

        #region ICommunication Members

        /// <summary>
        /// Gets or sets the used credentials for each message
        /// </summary>
        public ICredentials Credentials
        {
            get { return credentials; }
            set 
            {
                credentials = value;
            }
        }

        /// <summary>
        /// Sends a message to the url of the message
        /// </summary>
        /// <param name="requestMessage">message to send</param>
        /// <param name="completionOption">completion option for message</param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public Task<HttpResponseMessage> SendAsync(HttpRequestMessage requestMessage, HttpCompletionOption completionOption, CancellationToken cancellationToken)
        {
            // The header is rebuilt from the current Credentials on every send, so a credentials
            // change takes effect on the next request.
            var header = httpHelper.CreateAuthorizationHeader(credentials);
             
            // Adds to the request's own headers, so sending the same request message twice would
            // add the authorization header twice.
            requestMessage.Headers.Add(header.Key, header.Value);

            return httpClient.SendAsync(requestMessage, completionOption, cancellationToken);
        }

        /// <summary>
        /// Unlike SendAsync, this adds no authorization header.
        /// </summary>
        public Task<HttpResponseMessage> GetAsync(System.Uri requestUri, HttpCompletionOption completionOption, CancellationToken cancellationToken)
        {
            return httpClient.GetAsync(requestUri, completionOption, cancellationToken);
        } 

        #endregion

        public void Dispose()
        {
            httpClient.Dispose();
        }

    }

}

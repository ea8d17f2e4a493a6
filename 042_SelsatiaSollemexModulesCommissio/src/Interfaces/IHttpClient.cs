using System;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Selsatia.Sollemex.Modules.Commissioning.Interfaces
{
    /// <summary>
    /// Functions for HttpCLientWrapper class
    /// </summary>
    public interface IHttpClient : IDisposable
    {
        #region ICommunication Members

        /// <summary>
        /// Get or Sets the credentials
        /// </summary>
        ICredentials Credentials { get; set; }

        /// <summary>
        /// See description at class level
        /// </summary>
        /// <param name="requestMessage"></param>
        /// <param name="completionOption"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        Task<HttpResponseMessage> SendAsync(HttpRequestMessage requestMessage, HttpCompletionOption completionOption, CancellationToken cancellationToken);

        /// <summary>
        /// Sent without the authorization header that SendAsync adds.
        /// </summary>
        Task<HttpResponseMessage> GetAsync(Uri requestUri, HttpCompletionOption completionOption, CancellationToken cancellationToken);

        #endregion
    }
}

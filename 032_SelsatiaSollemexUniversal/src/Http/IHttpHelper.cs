using System.Collections.Generic;
using System.Net;

namespace Selsatia.Sollemex.Universal.Http
{
    /// <summary>
    /// HTTP helper methods, implemented by HttpHelper.
    /// </summary>
    public interface IHttpHelper
    {
        /// <summary>
        /// Creates the basic authorization header entry for the credentials.
        /// </summary>
        KeyValuePair<string, string> CreateAuthorizationHeader(ICredentials credentials);
    }
}

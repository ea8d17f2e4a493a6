using System.Collections.Generic;
using System.Net;

namespace Selsatia.Sollemex.Core.Interfaces.Http
{
    /// <summary>
    /// Provides HTTP specific helper methods.
    /// </summary>
    public interface IHttpHelper
    {
        /// <summary>
        /// Creates a KeyValuePair represeting a basic authorization HTTP header entry.
        /// </summary>
        KeyValuePair<string, string> CreateAuthorizationHeader(ICredentials credentials);
    }
}

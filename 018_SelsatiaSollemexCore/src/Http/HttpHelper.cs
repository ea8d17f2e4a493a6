/*
 * Builds an HTTP Basic Authorization header from credentials by joining user name and password
 * with a colon and Base64-encoding the result.
 */
using Selsatia.Sollemex.Universal.Http;
using System.Net;

namespace Selsatia.Sollemex.Core.Http
{
    public class HttpHelper : IHttpHelper
    {
        public System.Collections.Generic.KeyValuePair<string, string> CreateAuthorizationHeader(ICredentials credentials)
        {
            NetworkCredential c = credentials.GetCredential(null, null);
            var username = c.UserName;
            var password = c.Password;
            var combinedCredentials = username + ":" + password;

            // Bytes come from Encoding.Default, so non-ASCII characters depend on that encoding;
            // e.g. user "a", password "b" gives "a:b" and the header value "Basic YTpi".
            combinedCredentials = System.Convert.ToBase64String(System.Text.Encoding.Default.GetBytes(combinedCredentials));

            return new System.Collections.Generic.KeyValuePair<string, string>("Authorization", "Basic " + combinedCredentials);
        }
    }
}

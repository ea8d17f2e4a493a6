/*
 * Builds an Authorization header pair for Basic authentication from credentials. It joins user and
 * password with a colon and UTF-8 encodes the result. For example, "a" and "b" give "Basic YTpi".
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;

namespace Selsatia.Sollemex.Universal.Http
{
	public class HttpHelper : IHttpHelper
	{
		public KeyValuePair<string, string> CreateAuthorizationHeader(ICredentials credentials)
		{
			var credential = credentials.GetCredential(null, null);
			var userName = credential.UserName;
			var password = credential.Password;

			var auth = userName + ":" + password;
			auth = Convert.ToBase64String(Encoding.UTF8.GetBytes(auth));
			return new KeyValuePair<string, string>("Authorization", "Basic " + auth);
		}
	}
}

/*
 * Registers a Basic authentication module with the .NET AuthenticationManager that encodes the
 * user name and password as UTF-8 before Base64. ReplaceOriginalAuthenticationClient looks up the
 * module registered for "Basic" and, unless it is already this class, swaps it for a new instance.
 * From then on the manager calls Authenticate for Basic challenges, which checks the challenge and
 * the credential's domain and builds the header value. No pre-authentication is offered, so a
 * header is produced only in answer to a challenge.
 */
using Selsatia.Sollemex.Universal.Extensions;
using System.Linq;
using System.Net;
using System.Text;
namespace Selsatia.Sollemex.Universal.Http
{
	/// <summary>
	/// Basic Authentication with UTF-8 encoding
	/// Replacement for default Basic Authentication scheme using Latin-1 encoding
	/// </summary>
	public class BasicUtf8AuthenticationClient : IAuthenticationModule
	{
		private const string BasicAuthenticationType = "Basic";
		private static readonly Encoding UsedEncoding = Encoding.UTF8;

		public bool CanPreAuthenticate
		{
			get { return false; }
		}

		public string AuthenticationType
		{
			get { return BasicAuthenticationType; }
		}

		public static void ReplaceOriginalAuthenticationClient()
		{
			var originalBasicProvider = AuthenticationManager.RegisteredModules.ToIEnumerable().OfType<IAuthenticationModule>().FirstOrDefault(module => module.AuthenticationType == BasicAuthenticationType);
			if (originalBasicProvider is BasicUtf8AuthenticationClient == false)
			{
				AuthenticationManager.Unregister(originalBasicProvider);
				AuthenticationManager.Register(new BasicUtf8AuthenticationClient());
			}
		}

		public Authorization PreAuthenticate(WebRequest request, ICredentials credentials)
		{
			return null;
		}

		public Authorization Authenticate(string challenge, WebRequest request, ICredentials credentials)
		{
			if (string.IsNullOrEmpty(challenge))
			{
				return null;
			}
			var credential = credentials.GetCredential(request.RequestUri, this.AuthenticationType);
			if (credential == null || !CheckTypeAndDomain(challenge, credential.Domain))
			{
				return null;
			}
			return this.CreateAuthorization(credential);
		}

		private bool CheckTypeAndDomain(string challenge, string domain)
		{
			// Passes when "Basic" occurs anywhere in the challenge, ignoring case, and the domain
			// is empty or also occurs in it. For example, the challenge Basic realm="lab" with
			// domain "LAB" passes.
			return challenge.IndexOf(AuthenticationType, System.StringComparison.OrdinalIgnoreCase) >= 0 && (string.IsNullOrEmpty(domain) || !(challenge.IndexOf(domain, System.StringComparison.OrdinalIgnoreCase) == -1));
		}

		private Authorization CreateAuthorization(NetworkCredential credential)
		{
			// User "a" and password "b" give "a:b", which is Base64 "YTpi", so the value is "Basic
			// YTpi".
			return new Authorization("Basic " + System.Convert.ToBase64String(UsedEncoding.GetBytes(credential.UserName + ":" + credential.Password)));
		}
	}
}

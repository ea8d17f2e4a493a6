/*
 * Replaces the Basic module registered with System.Net's AuthenticationManager by a wrapper that
 * delegates to it and then re-encodes the credentials in its result.
 * WrapOriginalAuthenticationClient must be called to install the wrapper; afterwards Authenticate
 * and PreAuthenticate pass the wrapped module's Authorization through UseUtfEncoding.
 */
using System;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Logging;
using log4net;

namespace Selsatia.Sollemex.Universal.Http
{
    public class BasicAuthenticationClientWrapper : IAuthenticationModule
    {
        private readonly IAuthenticationModule wrappedClient;

        public BasicAuthenticationClientWrapper(IAuthenticationModule wrappedClient)
        {
            this.wrappedClient = wrappedClient;
        }

        public bool CanPreAuthenticate => wrappedClient?.CanPreAuthenticate ?? false;

        public string AuthenticationType => wrappedClient?.AuthenticationType;

        /// <summary>
        /// Takes the first module whose AuthenticationType is exactly "Basic"; the type check stops
        /// repeated calls from wrapping a wrapper, and with no such module nothing changes.
        /// </summary>
        public static void WrapOriginalAuthenticationClient()
        {
            var originalClient = AuthenticationManager.RegisteredModules.ToIEnumerable().OfType<IAuthenticationModule>().FirstOrDefault(m => m.AuthenticationType == "Basic");
            if (originalClient != null && !(originalClient is BasicAuthenticationClientWrapper))
            {
                AuthenticationManager.Unregister(originalClient);
                AuthenticationManager.Register(new BasicAuthenticationClientWrapper(originalClient));
            }
        }

        public Authorization Authenticate(string challenge, WebRequest request, ICredentials credentials)
        {
            return UseUtfEncoding(wrappedClient.Authenticate(challenge, request, credentials));
        }

        public Authorization PreAuthenticate(WebRequest request, ICredentials credentials)
        {
            return UseUtfEncoding(wrappedClient.PreAuthenticate(request, credentials));
        }

        private Authorization UseUtfEncoding(Authorization authorization)
        {
            // Only complete authorizations whose message begins with "Basic " in any case are
            // rewritten; all others are returned unchanged.
            if (authorization?.Complete == true)
            {
                if (authorization.Message?.StartsWith("Basic ", StringComparison.InvariantCultureIgnoreCase) ?? false)
                {
                    try
                    {
                        // The payload is decoded with the default encoding and re-encoded as
                        // UTF-8, so in a one-byte code page a character such as "ä" goes from one
                        // byte to two.
                        var headerValue = Encoding.Default.GetString(Convert.FromBase64String(authorization.Message.Substring("Basic ".Length)));
                        authorization = new Authorization("Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(headerValue)), authorization.Complete, authorization.ConnectionGroupId);
                    }
                    catch (Exception e)
                    {
                        // A malformed base64 payload lands here, and the original authorization is
                        // returned.
                        Log.Error("unable to convert basic authorization header to UTF-8: ", e);
                    }
                }
            }

            return authorization;
        }

        private static readonly ILog Log = EnUsLogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}

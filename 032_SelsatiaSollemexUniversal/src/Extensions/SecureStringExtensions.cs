/*
 * Converts a SecureString to a plain string and returns null for a null input.
 */
using System.Net;
using System.Security;

namespace Selsatia.Sollemex.Universal.Extensions
{
    public static class SecureStringExtensions
    {
        public static string ToPlainText(this SecureString secureString)
        {
            if (secureString == null)
            {
                return null;
            }

            // NetworkCredential decodes the SecureString through its Password property. The user
            // name is only a placeholder.
            var networkCredential = new NetworkCredential("_", secureString);

            return networkCredential.Password;
        }
    }
}

using System.Net;

namespace Selsatia.Sollemex.Modules.SecureDeviceAccess.Interface
{
    /// <summary>
    /// Wrapper interface for Selsatia DNS resolve functionality provided by the
    /// Selsatia library LibSdaClient.
    /// </summary>
    public interface IDnsResolver
    {
        /// <summary>
        /// Resolves a hostname to an IP address.
        /// </summary>
        /// <param name="hostName">The hostname to resolve.</param>
        /// <param name="timeout">Operation timeout in milliseconds.</param>
        /// <returns>
        /// An array of IP addresses.  Returns null if hostName cannot be resolved,
        /// or if an error occurs during resolution.
        /// </returns>
        IPAddress[] GetHostByNameSync(string hostName, uint timeout);

        /// <summary>
        /// Releases the resources held by this IDnsResolver.
        /// </summary>
        void Dispose();
    }
}

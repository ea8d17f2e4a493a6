using Selsatia.Sollemex.Core.Contracts.Http;

namespace Selsatia.Sollemex.Modules.SecureDeviceAccess.Interface
{
    /// <summary>
    /// HTTP client that reaches a device through the secure device access service's TCP proxy.
    /// </summary>
    public interface ISdaHttpClient : IHttpClient
    {
    }
}

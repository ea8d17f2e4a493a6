using System.Threading;
using System.Threading.Tasks;
using Selsatia.Sollemex.Modules.SecureDeviceAccess.Interface;

namespace Selsatia.Sollemex.Modules.SecureDeviceAccess.Contracts
{
    /// <summary>
    /// A session with the secure device access service, opened with a connector id and an authentication key.
    /// </summary>
    public interface ISdaApiConnection
    {
        Task<IConnectionResult> ConnectAsync(string connectorId, string authenticationKey, CancellationTokenSource cancellation);
    }
}

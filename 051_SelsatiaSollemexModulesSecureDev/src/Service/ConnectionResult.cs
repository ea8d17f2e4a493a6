/*
 * Result of a connect attempt, giving success, cancellation and a reason text; only code in this
 * assembly can set these values.
 */
using Selsatia.Sollemex.Modules.SecureDeviceAccess.Contracts;
using Selsatia.Sollemex.Modules.SecureDeviceAccess.Interface;

namespace Selsatia.Sollemex.Modules.SecureDeviceAccess.Service
{
    public class ConnectionResult : IConnectionResult
    {
        public bool Success { get; internal set; }

        public bool Cancelled { get; internal set; }

        public string Reason { get; internal set; }
    }
}

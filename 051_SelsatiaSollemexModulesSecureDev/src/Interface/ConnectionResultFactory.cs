/*
 * Builds connection results for the three outcomes: cancelled, successful, and failed with an
 * optional reason. Each call returns a new ConnectionResult with only the properties for that
 * outcome set.
 */
using Selsatia.Sollemex.Modules.SecureDeviceAccess.Contracts;
using Selsatia.Sollemex.Modules.SecureDeviceAccess.Service;

namespace Selsatia.Sollemex.Modules.SecureDeviceAccess.Interface
{
    /// <inheritdoc />
    public class ConnectionResultFactory : IConnectionResultFactory
    {
        /// <inheritdoc />
        public IConnectionResult CreateCancelled()
        {
            // A cancelled result also has Success false, so a caller that checks only Success
            // treats cancelling as not connected.
            return new ConnectionResult
            {
                Success = false,
                Cancelled = true,
            };
        }

        /// <inheritdoc />
        public IConnectionResult CreateSuccess()
        {
            return new ConnectionResult
            {
                Success = true,
            };
        }

        /// <inheritdoc />
        public IConnectionResult CreateFailure(string reason = "")
        {
            // When no reason is passed, Reason is the empty string rather than null.
            return new ConnectionResult
            {
                Success = false,
                Reason = reason,
            };
        }
    }
}

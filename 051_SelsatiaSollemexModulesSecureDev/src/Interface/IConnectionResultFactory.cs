using Selsatia.Sollemex.Modules.SecureDeviceAccess.Contracts;

namespace Selsatia.Sollemex.Modules.SecureDeviceAccess.Interface
{
    /// <summary>
    /// An abstract factory for building $IConnectionResults.
    /// </summary>
    public interface IConnectionResultFactory
    {
        /// <summary>
        /// Create a cancelled <see cref="IConnectionResult" />
        /// object instance.
        /// </summary>
        /// <returns>The <see cref="IConnectionResult" /> instance.</returns>
        IConnectionResult CreateCancelled();
        
        /// <summary>
        /// Create an success <see cref="IConnectionResult" />
        /// object instance.
        /// </summary>
        /// <returns>The <see cref="IConnectionResult" /> instance.</returns>
        IConnectionResult CreateSuccess();

        /// <summary>
        /// Create an failed <see cref="IConnectionResult" />
        /// object instance.
        /// </summary>
        /// <param name="reason">The error code or reason to store, default ""</param>
        /// <returns>The <see cref="IConnectionResult" /> instance.</returns>
        IConnectionResult CreateFailure(string reason = "");
    }
}

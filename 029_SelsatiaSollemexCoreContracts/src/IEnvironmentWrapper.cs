namespace Selsatia.Sollemex.Core.Contracts
{
    /// <summary>
    /// Wraps machine name lookup so callers can substitute it in tests.
    /// </summary>
    public interface IEnvironmentWrapper
    {
        /// <exception cref="System.InvalidOperationException">The system has no environment variable for the machine name.</exception>
        string GetMachineName();
    }
}

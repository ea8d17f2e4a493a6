namespace Selsatia.Sollemex.Core.Contracts
{
    /// <summary>
    /// Wraps the native thread execution state call so it can be replaced in tests.
    /// </summary>
    public interface INativeMethods
    {
        /// <exception cref="System.ArgumentException">The specified state is invalid.</exception>
        /// <exception cref="System.NotSupportedException">This platform is not supported.</exception>
        uint SetThreadExecutionState(uint flags);
    }
}

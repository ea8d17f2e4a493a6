using Selsatia.Sollemex.Core.Contracts.GdsApi;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Responses;

namespace Selsatia.Sollemex.Core.GdsApi;

internal class ConnectionCommandResultFactory : IConnectionCommandResultFactory
{
    /// <summary>
    /// Wraps the device's answer; whether the answer counts as success is decided by the caller's check of it.
    /// </summary>
    public IConnectionCommandResult<T> CreateResultFromGdsResponse<T>(T result) where T : IGdsResponse
        => new ConnectionCommandResult<T>(result);

    /// <summary>
    /// Result defaults to default(T), so a parameterless construction yields an unsuccessful result
    /// for reference and nullable types.
    /// </summary>
    internal class ApplicationCommandResult<T>(T result = default(T)) : IApplicationCommandResult<T>, IApplicationCommandResult
    {
        public T Result { get; } = result;

#pragma warning disable S2292 // Trivial properties should be auto-implemented
        /// <summary>
        /// For a non-nullable value type T, Result is never null, so Success is always true, even
        /// for default(T).
        /// </summary>
        public bool Success => Result != null;
#pragma warning restore S2292 // Trivial properties should be auto-implemented
    }
}

using Selsatia.Sollemex.Core.Contracts.GdsApi;

namespace Selsatia.Sollemex.Core.GdsApi;

internal class ConnectionCommandResultFactory : IConnectionCommandResultFactory
{
    internal class ApplicationCommandResult<T>(T result = default(T)) : IApplicationCommandResult<T>, IApplicationCommandResult
    {
        public T Result { get; } = result;

#pragma warning disable S2292 // Trivial properties should be auto-implemented
        public bool Success => Result != null;
#pragma warning restore S2292 // Trivial properties should be auto-implemented
    }
}

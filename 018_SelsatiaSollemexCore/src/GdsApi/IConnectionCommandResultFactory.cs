/*
 * Wraps a Gds response of any response type T in a connection command result typed on that same T.
 */
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Responses;

namespace Selsatia.Sollemex.Core.GdsApi
{
    public interface IConnectionCommandResultFactory
    {
        IConnectionCommandResult<T> CreateResultFromGdsResponse<T>(T result) where T : IGdsResponse;
    }
}

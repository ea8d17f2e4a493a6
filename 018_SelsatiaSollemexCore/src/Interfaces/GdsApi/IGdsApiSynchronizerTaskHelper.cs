/*
 * Pairs a pending GDS request with a task: SetResult feeds it a response and Abort passes it an
 * exception. The generic variant exposes a Task<T> for callers to await, and CreatedDateTime
 * records when the pending request was made.
 */
using Selsatia.Sollemex.Core.Contracts.GdsApi.Requests;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Responses;
using System;
using System.Threading.Tasks;
namespace Selsatia.Sollemex.Core.Interfaces.GdsApi
{
    public interface IGdsApiSynchronizerTaskHelper
    {
        DateTime CreatedDateTime { get; }

        IGdsRequest Request { get; }

        bool HasContext { get; }

        void SetResult(IResponse response);

        void Abort(Exception exception);
    }

    public interface IGdsApiSynchronizerTaskHelper<T> : IGdsApiSynchronizerTaskHelper
    {
        Task<T> Task { get; }
    }
}

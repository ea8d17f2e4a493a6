/*
 * Turns GDS requests into awaitable tasks. Each request is registered together with an abort
 * response and yields a Task<T>, which can later be retrieved by task id. Responses are fed in by
 * request id, and Abort passes an exception to the pending work.
 */
using Selsatia.Sollemex.Core.Contracts.GdsApi.Requests;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Responses;
using System;
using System.Threading.Tasks;
namespace Selsatia.Sollemex.Core.Interfaces.GdsApi
{
    public interface IGdsApiSynchronizerTaskService : IDisposable
    {
        Task<T> CreateAndAddTask<T>(IGdsRequest request, IResponse abortResponse);

        void Add(IResponse response);

        void Abort(Exception exception);

        Task<T> Get<T>(string taskId);

        void ResponseProcessing(IResponse response, string requestId);

    }
}

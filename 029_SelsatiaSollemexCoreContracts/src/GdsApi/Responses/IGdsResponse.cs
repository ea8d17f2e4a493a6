/*
 * Combines IResponse's error flag with IGdsEvent and links the response to its IGdsRequest through
 * Request.
 */
namespace Selsatia.Sollemex.Core.Contracts.GdsApi.Responses
{
    using Selsatia.Sollemex.Core.Contracts.GdsApi.Events;
    using Selsatia.Sollemex.Core.Contracts.GdsApi.Requests;

    public interface IGdsResponse : IResponse, IGdsEvent
    {
        IGdsRequest Request { get; }
    }
}

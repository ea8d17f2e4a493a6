/*
 * Carries one string value; it extends IResponse and IGdsEvent directly rather than IGdsResponse,
 * so it has no Request.
 */
namespace Selsatia.Sollemex.Core.Contracts.GdsApi.Responses
{
    using Selsatia.Sollemex.Core.Contracts.GdsApi.Events;

    public interface IGdsResponseForGetAppValue : IResponse, IGdsEvent
    {
        string Value { get; }
    }
}

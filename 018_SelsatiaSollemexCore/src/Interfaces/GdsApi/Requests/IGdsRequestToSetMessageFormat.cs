/*
 * GDS request that sets the message format used for responses.
 */
using Selsatia.Sollemex.Core.Contracts.GdsApi.Requests;
namespace Selsatia.Sollemex.Core.Interfaces.GdsApi.Requests
{
    public interface IGdsRequestToSetMessageFormat : IGdsRequest
    {
        GdsApiMessageFormat ResponseFormat { get; }
    }
}

/*
 * GDS request for configuration, identifying its target by an identification type and an
 * identifier value.
 */
using Selsatia.Sollemex.Core.Contracts.GdsApi.Requests;
namespace Selsatia.Sollemex.Core.Interfaces.GdsApi.Requests
{
    public interface IGdsRequestToGetConfiguration : IGdsRequest
    {
        GdsApiIdentificationType IdentificationType { get; }

        string IdentifierValue { get; }
    }
}

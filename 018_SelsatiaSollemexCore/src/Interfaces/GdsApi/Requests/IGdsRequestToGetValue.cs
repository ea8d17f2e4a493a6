/*
 * GDS request that reads a value identified by type and identifier, with an optional Interal flag.
 */
using Selsatia.Sollemex.Core.Contracts.GdsApi.Requests;
namespace Selsatia.Sollemex.Core.Interfaces.GdsApi.Requests
{
    public interface IGdsRequestToGetValue : IGdsRequest
    {
        GdsApiIdentificationType IdentificationType { get; }

        string IdentifierValue { get; }

        bool? Interal { get; }
    }
}

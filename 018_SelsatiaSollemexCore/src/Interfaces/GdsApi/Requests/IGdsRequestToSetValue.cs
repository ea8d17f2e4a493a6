/*
 * GDS request that writes a Value to a target given by identification type and identifier, with
 * optional Internal and Response flags.
 */
using Selsatia.Sollemex.Core.Contracts.GdsApi.Requests;
namespace Selsatia.Sollemex.Core.Interfaces.GdsApi.Requests
{
    public interface IGdsRequestToSetValue : IGdsRequest
    {
        GdsApiIdentificationType IdentificationType { get; }

        string IdentifierValue { get; }

        object Value { get; }

        bool? Internal { get; }

        bool? Response { get; }
    }
}

/*
 * Echoes the id and urn that were written, with Value typed as object.
 */
namespace Selsatia.Sollemex.Core.Contracts.GdsApi.Responses
{
    public interface IGdsResponseForSetValue : IResponse, IGdsResponse
    {
        int Id { get; }

        string Urn { get; }

        object Value { get; }
    }
}

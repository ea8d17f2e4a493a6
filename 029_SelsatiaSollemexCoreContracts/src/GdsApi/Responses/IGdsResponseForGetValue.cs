/*
 * Result of reading one value: the id and urn of the item plus its value and value state as
 * strings.
 */
namespace Selsatia.Sollemex.Core.Contracts.GdsApi.Responses
{
    public interface IGdsResponseForGetValue : IResponse, IGdsResponse
    {
        int Id { get; }

        string Urn { get; }

        string Value { get; }
        
        string ValueState { get; }
    }
}

/*
 * One process view item: a numeric id and urn plus state and value-state strings.
 */
namespace Selsatia.Sollemex.Core.Contracts.GdsApi.Responses
{
    public interface IGdsProcessViewEntry
    {
        int Id { get; }

        string Urn { get; }

        string State { get; }

        string ValueState { get; }
    }
}

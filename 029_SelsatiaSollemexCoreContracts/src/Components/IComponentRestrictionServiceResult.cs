/*
 * Outcome of a restriction check: pass flag, error message, type urn match.
 */
namespace Selsatia.Sollemex.Core.Contracts.Components
{
    public interface IComponentRestrictionServiceResult
    {
        bool RestrictionOk { get; }
        string RestrictionErrorMessage { get; }
        bool HasComponentTypeUrnMatched { get; }
    }
}

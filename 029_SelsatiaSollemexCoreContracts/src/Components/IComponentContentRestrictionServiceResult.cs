/*
 * Pass flag and error message for a component content restriction check.
 */
namespace Selsatia.Sollemex.Core.Contracts.Components
{
    public interface IComponentContentRestrictionServiceResult
    {
        bool RestrictionOk { get; }
        string RestrictionErrorMessage { get; }
    }
}

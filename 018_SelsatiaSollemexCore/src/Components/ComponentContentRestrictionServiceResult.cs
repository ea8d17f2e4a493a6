/*
 * Immutable result of a component content restriction check: whether the restriction passed, and
 * an error message that defaults to an empty string when omitted.
 */
using Selsatia.Sollemex.Core.Contracts.Components;

namespace Selsatia.Sollemex.Core.Components
{
    public class ComponentContentRestrictionServiceResult : IComponentContentRestrictionServiceResult
    {
        public ComponentContentRestrictionServiceResult(bool restrictionOk,
            string restrictionErrorMessage = "")
        {
            RestrictionOk = restrictionOk;
            RestrictionErrorMessage = restrictionErrorMessage;
        }
        public bool RestrictionOk { get; }
        public string RestrictionErrorMessage { get; }

    }
}

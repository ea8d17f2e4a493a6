namespace Selsatia.Sollemex.Core.Contracts.Components
{
    using System.Collections.Generic;

    /// <summary>
    /// describes a service which is aware of the restriction that all components of one type have to
    /// exhibit the same type urn
    /// </summary>
    public interface IComponentRestrictionService
    {
        /// <summary>
        /// The result carries a message and whether the type urn matched, not just a yes or no.
        /// </summary>
        IComponentRestrictionServiceResult CanAdd(string componentTypeUrn, IEnumerable<IComponentModel> componentModels);
    }
}

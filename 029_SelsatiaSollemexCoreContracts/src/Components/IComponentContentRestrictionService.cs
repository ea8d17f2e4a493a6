namespace Selsatia.Sollemex.Core.Contracts.Components
{
    /// <summary>
    /// This service shall be used before adding a <see cref="ISubComponentModel"/> or <see cref="IChannelRefModel"/>
    /// to ensure restrictions.
    /// It does not have an mechanism to validate the results.
    /// </summary>
    public interface IComponentContentRestrictionService
    {
        /// <summary>
        /// Check before adding a channel reference of the type urn.
        /// </summary>
        IComponentContentRestrictionServiceResult CanAddChannelRef(IComponentModelBase componentModel, string referenceUrn);
        /// <summary>
        /// Check before adding a sub component of the type urn.
        /// </summary>
        IComponentContentRestrictionServiceResult CanAddSubComponent(IComponentModel componentModel, string subComponentUrn);
    }
}

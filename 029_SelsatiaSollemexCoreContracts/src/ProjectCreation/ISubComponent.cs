namespace Selsatia.Sollemex.Core.Contracts.ProjectCreation
{
    /// <summary>
    /// Meta data describing components of <see cref="ITypedElement"/>s
    /// </summary>
    public interface ISubComponent : IEntityItemBase, IChannelHost, IChannelRefHost, IParameterHost, IReferencesHost
    {
        /// <summary>
        /// Gets type urn of sub component
        /// </summary>
        string TypeUrn { get; }
    }
}

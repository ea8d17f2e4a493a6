namespace Selsatia.Sollemex.ConfigurationServiceClient.Repository.BatchItems
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

    /// <summary>
    /// Wrapper for AssociationLinks for the ApplyBatch-request in <see cref="IConfigurationServiceClient"/>.
    /// </summary>
    public interface IAssociationLinkBatchItem : IBatchItem
    {
        /// <summary>
        /// Gets the association link.
        /// </summary>
        IAssociationLink AssociationLink { get; }
    }
}

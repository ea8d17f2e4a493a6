namespace Selsatia.Sollemex.ConfigurationServiceClient.Repository.BatchItems
{
    using Contracts;
    using Universal.Interfaces;
    using IIdObject = Contracts.IIdObject;
    using Universal.Types;

    /// <summary>
    /// Builder for <see cref="IAssociationLinkBatchItem"/>.
    /// </summary>
    public interface IAssociationLinkBatchItemFactory
    {
        /// <summary>
        /// Creates an update batch item used for moving an object changing it's parent.
        /// </summary>
        /// <param name="moveMe">The target.</param>
        /// <param name="targetId">The reference of the link.</param>
        /// <param name="associationName">The requested type of the link.</param>
        /// <param name="newSmartIndex">Wird z.Z. nicht verwendet.</param>
        /// <returns>The wrapped update batch.</returns>
        IBatchItem CreateUpdate(IIdObject moveMe, IIdObject targetId, QualifiedName associationName, ISmartIndex newSmartIndex);
    }
}

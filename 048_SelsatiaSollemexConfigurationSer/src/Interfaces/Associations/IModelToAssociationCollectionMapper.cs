using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
namespace Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Associations
{
    /// <summary>
    /// Encapsulates the maintenance of links between AssociationModelCollections
    /// and IAssociationLinks.
    /// </summary>
    public interface IModelToAssociationCollectionMapper
    {
        /// <summary>
        /// Adds an association link for a given IAssociationLink-IAssociationModelCollection pair.
        /// </summary>
        /// <param name="link">The IAssociationLink</param>
        /// <param name="collection">The appropriate IAssociationModelCollection</param>
        void Add(IAssociationLink link, IAssociationModelCollection collection);

        /// <summary>
        /// Removes a given entity id from the cache and from all associated
        /// IAssociationModelCollections. 
        /// </summary>
        void RemoveByEntityId(string entityId);

        /// <summary>
        /// Removes the link between the given IAssociationLink and the IAssociationModelCollection
        /// it is associated with from the cache.
        /// </summary>
        void RemoveByAssociationLink(IAssociationLink link);

        /// <summary>
        /// Removes all caches
        /// </summary>
        void Reset();
    }
}

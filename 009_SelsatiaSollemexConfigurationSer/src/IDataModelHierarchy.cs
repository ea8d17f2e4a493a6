using System.Collections.Generic;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Contracts
{
    /// <summary>
    /// Per-entity index of collection and association uris, filled from syndication items by
    /// AddUris.
    /// </summary>
    public interface IDataModelHierarchy
    {
        /// <summary>
        /// Gets all directed associations.
        /// </summary>
        /// <param name="modelId">Id of the model.</param>
        /// <returns>Returns all directed association</returns>
        IUnidirectionalAtomAssociationLink GetAssociation(IIdObject modelId, QualifiedName qualifiedName);

        /// <summary>
        ///     Adds uris to the data model.
        /// </summary>
        /// <param name="modelId">Id of the model.</param>
        /// <param name="syndicationItem">The syndication item.</param>
        void AddUris(IIdObject modelId, SimpleSyndicationItem syndicationItem);

        /// <summary>
        /// Uri of the collection named qualifiedName under the given model.
        /// </summary>
        string GetCollectionUri(IIdObject modelId, QualifiedName qualifiedName);

        IList<IAtomAssociationLinkBase> GetAllAssociations(IIdObject modelId);

        /// <summary>
        /// Remove drops the entries of one entity, while Reset clears all of them.
        /// </summary>
        void Remove(IIdObject entityId);

        void Reset();

        IEnumerable<string> GetAllChildCollections(IIdObject modelId);
        /// <summary>
        /// Tells whether the entity has an association under qualifiedName.
        /// </summary>
        bool HasAssociation(IIdObject id, QualifiedName qualifiedName);
    }
}

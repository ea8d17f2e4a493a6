/*
 * Describes a model that owns child collections looked up by qualified entity name. It lists the
 * collections already loaded and can drop one from that list by collection id.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel
{
    public interface IParent
    {
        IEnumerable<IServiceObjectReadOnlyCollection> LoadedChildCollections { get; }
        IServiceObjectReadOnlyCollection GetChildCollection(QualifiedName entityType);
        bool HasChildCollection(QualifiedName child);

        bool HasChildModelCollection(QualifiedName entityType);
        IEnumerable<IServiceObjectReadOnlyCollection> GetAllChildCollectionsOfSameEntityType();
        void RemoveCollectionFromLoadedCollections(string collectionId);
    }
}

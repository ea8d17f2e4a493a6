/*
 * Entity collection that adds an entity type and child association collections to the association
 * collection contract.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Contracts
{
    public interface IEntityCollection : IAssociationCollection
    {
        string EntityType { get; }

        IEnumerable<IAssociationCollection> AssociationCollections { get; set; }

        /// <summary>
        /// The indexer returns a nested entity collection for a qualified name, while
        /// GetAssociationCollections returns the association collection for one.
        /// </summary>
        IEntityCollection this[QualifiedName qualifiedName] { get; }

        IAssociationCollection GetAssociationCollections(QualifiedName qualifiedName);
    }
}

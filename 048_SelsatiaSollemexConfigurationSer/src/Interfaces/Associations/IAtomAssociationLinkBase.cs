/*
 * Contract for an association link identified by an id, carrying the qualified name and URI of its
 * main collection.
 */
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Associations
{
    public interface IAtomAssociationLinkBase
    {
        IIdObject Id { get; }

        QualifiedName MainCollectionId { get; }

        System.Uri MainCollectionUri { get; }
    }
}

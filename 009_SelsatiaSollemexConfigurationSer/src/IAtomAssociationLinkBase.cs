/*
 * Common shape of an association link: its own id, the main collection's qualified name and URI,
 * and the association's qualified name.
 */
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Contracts
{
    public interface IAtomAssociationLinkBase
    {
        IIdObject Id { get; }

        QualifiedName MainCollectionId { get; }

        string MainCollectionUri { get; }

        QualifiedName AssociationName { get; }
    }
}

/*
 * Contract for an association service object joining two targets. Given the id of one side, its
 * methods return the other side, that side's id or its category, or test whether the link involves
 * that id.
 */
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Associations
{
    public interface IAssociationLink : IServiceObject
    {
        bool Deletable { get; }

        IIdObject TargetId1 { get; }

        IIdObject TargetId2 { get; }

        IIdObject AssociationId { get; }

        IServiceObject GetOtherAssociation(IIdObject sourceId);

        IIdObject GetOtherAssociationId(IIdObject sourceId);

        EntityType GetTargetCategory(IIdObject sourceId);

        bool IsAssociatedWith(IIdObject sourceId);

        /// <summary>
        /// This overload tests membership against a unidirectional link instead of an id.
        /// </summary>
        bool IsAssociatedWith(IUnidirectionalAtomAssociationLink unidirectionalAtomAssociationLink);
    }
}

/*
 * Contract for one side of a bidirectional association: its id object and its entity category.
 */
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Associations
{
    public interface IBidirectionalAssociationMember
    {
        IIdObject IdObject { get; }

        EntityType Category { get; }
    }
}

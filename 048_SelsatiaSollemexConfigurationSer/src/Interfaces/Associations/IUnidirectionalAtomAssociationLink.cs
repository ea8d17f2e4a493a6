/*
 * Extends the base association link with the entity category of its target.
 */
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Associations
{
    public interface IUnidirectionalAtomAssociationLink : IAtomAssociationLinkBase
    {
        EntityType TargetCategory { get; }
    }
}

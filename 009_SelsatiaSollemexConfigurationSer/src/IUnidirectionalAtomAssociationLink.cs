/*
 * Association link that also names the category of its target.
 */
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Contracts
{
    public interface IUnidirectionalAtomAssociationLink : IAtomAssociationLinkBase
    {
        EntityType TargetCategory { get; }
    }
}

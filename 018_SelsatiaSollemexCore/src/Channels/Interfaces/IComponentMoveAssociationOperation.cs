/*
 * Contract for moving a component's association to a location model; the alias makes IIdObject
 * mean the ConfigurationServiceClient contract type.
 */
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Universal.Interfaces;
using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;
namespace Selsatia.Sollemex.Core.Channels.Interfaces
{
    public interface IComponentMoveAssociationOperation
    {
        void Execute(IIdObject component, ILocationModel building);
    }
}

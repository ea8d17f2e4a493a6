/*
 * Contract for moving the association of a device, identified by an IIdObject, to a location
 * model.
 */
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Universal.Interfaces;
namespace Selsatia.Sollemex.Core.Device
{
    public interface IDeviceMoveAssociationOperation
    {
        void Execute(IIdObject devicModelId, ILocationModel building);
    }
}

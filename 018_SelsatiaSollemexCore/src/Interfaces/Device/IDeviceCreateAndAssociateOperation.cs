/*
 * Contract that creates a device model from a catalog item, associates it with a location, and
 * returns it.
 */
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Device;
namespace Selsatia.Sollemex.Core.Interfaces.Device
{
    public interface IDeviceCreateAndAssociateOperation
    {
        IDeviceModel Execute(IDeviceCatalogItemModel deviceCatalogItem, ILocationModel building);
    }
}

/*
 * Synchronously creates a physical device from a catalog package at a location, taking predecessor
 * and successor ISmartIndex values for ordering, and returns the new device model.
 */
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Discovery;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.Core.Contracts.Device
{
    public interface IDeviceCreateAndAssociateOperation
    {
        IPhysicalDeviceModel Execute(
            IPackageDeviceModel deviceCatalogItem,
            ILocationModel building,
            ISmartIndex predecessor,
            ISmartIndex successor);
    }
}

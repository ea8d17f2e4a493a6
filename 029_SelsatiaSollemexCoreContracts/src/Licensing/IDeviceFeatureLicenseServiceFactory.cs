/*
 * Indexer access to feature license services: the first form returns all services for a physical
 * device, the second returns one for a given context type.
 */
namespace Selsatia.Sollemex.Core.Contracts.Licensing
{
    using System.Collections.Generic;

    using Selsatia.Sollemex.Core.Contracts.Device;

    public interface IDeviceFeatureLicenseServiceFactory
    {
        IEnumerable<IDeviceFeatureLicenseService> this[IPhysicalDeviceModel physicalDevice] { get; }

        IDeviceFeatureLicenseService this[IPhysicalDeviceModel physicalDevice, DeviceFeatureLicenseContextType context] { get; }
    }
}

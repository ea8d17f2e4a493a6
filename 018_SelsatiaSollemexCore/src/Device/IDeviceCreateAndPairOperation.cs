/*
 * Contract that creates and pairs a device model from a discovered device for a given location,
 * and returns the resulting model.
 */
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Discovery;

namespace Selsatia.Sollemex.Core.Device
{
    public interface IDeviceCreateAndPairOperation
    {
        IDeviceModel Execute(IDiscoveredDeviceModel discoveredDevice, ILocationModel location);
    }
}

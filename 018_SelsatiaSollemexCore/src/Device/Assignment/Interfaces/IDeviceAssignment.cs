/*
 * Asynchronously assigns a discovered device to a physical device model within a pairing context
 * and returns a nested result.
 */
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Discovery;
using System.Threading.Tasks;

namespace Selsatia.Sollemex.Core.Device.Assignment.Interfaces
{
    internal interface IDeviceAssignment
    {
        Task<INestedResult> Assign(IPhysicalDeviceModel device, IDiscoveredDeviceModel discoveredDevice, DevicePairContext context);
    }
}

/*
 * Asynchronously selects a discovered device for a physical device model; the result carries the
 * chosen device.
 */
using Selsatia.Sollemex.Core.Contracts.Device;
using System.Threading.Tasks;

namespace Selsatia.Sollemex.Core.Device.Assignment.Interfaces
{
    internal interface IDeviceSelector
    {
        Task<ISelectionResult> Select(IPhysicalDeviceModel physicalDeviceModel);
    }
}

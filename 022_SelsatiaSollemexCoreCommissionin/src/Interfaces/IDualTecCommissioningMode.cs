/*
 * Asynchronously reports, as a boolean, whether DualTec mode applies to a physical device.
 */
using Selsatia.Sollemex.Core.Contracts.Device;
using System.Threading.Tasks;

namespace Selsatia.Sollemex.Core.Commissioning.Interfaces
{
    internal interface IDualTecCommissioningMode
    {
        Task<bool> GetDualTecMode(IPhysicalDeviceModel physicalDeviceModel);
    }
}

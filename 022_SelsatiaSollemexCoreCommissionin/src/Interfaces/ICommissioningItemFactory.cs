/*
 * Builds two things for a physical device: an operation runner, which is created asynchronously
 * and must be awaited, and a configurable commissioning operation, which is returned directly.
 */
using Selsatia.Sollemex.Core.Commissioning.Models;
using Selsatia.Sollemex.Core.Contracts.Device;
using System.Threading.Tasks;

namespace Selsatia.Sollemex.Core.Commissioning.Interfaces
{
    internal interface ICommissioningItemFactory
    {
        Task<ICommissioningOperationRunner> CreateRunner(IPhysicalDeviceModel physicalDeviceModel);
        IConfigurableCommissioningOperation CreateConfigurableCommissioningItem(IPhysicalDeviceModel physicalDeviceModel);
    }
}

/*
 * Asynchronously saves an IP configuration for a physical device and returns a device operation
 * result.
 */
using System.Threading.Tasks;

namespace Selsatia.Sollemex.Core.Contracts.Device
{
    public interface ISaveIpOperation
    {
        Task<IDeviceOperationResult> SaveIpConfiguration(IPhysicalDeviceModel deviceModel, IIpConfiguration ipconfiguration);
    }
}

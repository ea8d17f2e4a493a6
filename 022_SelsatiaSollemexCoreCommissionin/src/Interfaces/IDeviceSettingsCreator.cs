/*
 * For one device, asynchronously checks whether device settings are needed and exports them as a
 * stream.
 */
using Selsatia.Sollemex.Core.Contracts.Device;
using System.IO;
using System.Threading.Tasks;

namespace Selsatia.Sollemex.Core.Commissioning.Interfaces
{
    internal interface IDeviceSettingsCreator
    {
        Task<bool> CheckNecessityAsync(IPhysicalDeviceModel device);
        Task<Stream> ExportAsync(IPhysicalDeviceModel device);
    }
}

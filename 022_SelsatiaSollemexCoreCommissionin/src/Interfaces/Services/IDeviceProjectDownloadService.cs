/*
 * Asynchronously downloads the project of a physical device and hands it to the caller as a
 * Stream.
 */
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using System.IO;
using System.Threading.Tasks;

namespace Selsatia.Sollemex.Core.Commissioning.Interfaces.Services
{
    internal interface IDeviceProjectDownloadService
    {
        Task<Stream> GetStreamFromDevice(IPhysicalDeviceModel device);
    }
}

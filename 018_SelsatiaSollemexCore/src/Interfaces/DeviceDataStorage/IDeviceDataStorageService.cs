/*
 * Asynchronous, cancellable project storage for each device: it fetches an imported project by
 * device id, saves a content stream for a physical device model, or deletes by device id. Save and
 * delete both return an HttpClientResult.
 */
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Universal.Http;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
namespace Selsatia.Sollemex.Core.Interfaces.DeviceDataStorage
{
    public interface IDeviceDataStorageService
    {
        Task<IImportedProject> GetProject(string deviceId, CancellationToken cancellationToken);

        Task<HttpClientResult> SaveProject(IPhysicalDeviceModel device, Stream content, CancellationToken cancellationToken);

        Task<HttpClientResult> DeleteProject(string deviceId, CancellationToken cancellationToken);
    }
}

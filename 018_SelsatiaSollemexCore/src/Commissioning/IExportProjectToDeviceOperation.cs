/*
 * Declares a progress-reporting asynchronous operation for one physical device that takes a
 * cancellation token and yields an HttpClientResult.
 */
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;

using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Universal.Http;
using Selsatia.Sollemex.Universal.Interfaces.Progress;


namespace Selsatia.Sollemex.Core.Commissioning
{
    public interface IExportProjectToDeviceOperation:IProgress, INotifyPropertyChanged
    {
        Task<HttpClientResult> DownloadAsync(IPhysicalDeviceModel item, CancellationToken cancellationToken);
    }
}

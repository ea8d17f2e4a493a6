/*
 * Contract for sending a commissioning item to a device asynchronously, returning an
 * HttpClientResult and taking a cancellation token, with progress and property changes observable
 * meanwhile.
 */
using Selsatia.Sollemex.Modules.Commissioning.Contracts;
using Selsatia.Sollemex.Universal.Http;
using Selsatia.Sollemex.Universal.Interfaces.Progress;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;

namespace Selsatia.Sollemex.Modules.Commissioning.Models.Controller
{
    public interface IExportProjectToDeviceOperation : IProgress, INotifyPropertyChanged
    {
        Task<HttpClientResult> DownloadAsync(ICommissioningItemModel item, CancellationToken cancellationToken);
    }
}

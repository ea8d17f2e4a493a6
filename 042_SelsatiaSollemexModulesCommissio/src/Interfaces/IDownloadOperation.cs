/*
 * Disposable contract that downloads a commissioning item using a supplied input stream, returns
 * the resulting HttpClientResult, honours a cancellation token and reports progress and property
 * changes.
 */
using Selsatia.Sollemex.Modules.Commissioning.Contracts;
using Selsatia.Sollemex.Universal.Http;
using Selsatia.Sollemex.Universal.Interfaces.Progress;
using System;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Selsatia.Sollemex.Modules.Commissioning.Interfaces
{
    public interface IDownloadOperation : IDisposable, IProgress, INotifyPropertyChanged
    {
        Task<HttpClientResult> DownloadAsync(ICommissioningItemModel model, Stream input, CancellationToken cancellationToken);
    }
}

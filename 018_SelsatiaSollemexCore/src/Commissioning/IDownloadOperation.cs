/*
 * Declares a disposable, progress-reporting asynchronous download for one physical device that
 * takes an input stream and a cancellation token and yields an HttpClientResult.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Universal.Http;
using Selsatia.Sollemex.Universal.Interfaces.Progress;


namespace Selsatia.Sollemex.Core.Commissioning
{
    public interface IDownloadOperation:IDisposable, IProgress, INotifyPropertyChanged
    {
        Task<HttpClientResult> DownloadAsync(IPhysicalDeviceModel model, Stream input, CancellationToken cancellationToken);
    }
}

/*
 * Downloads a stream to a physical device asynchronously and returns the HTTP client result;
 * settings upload defaults to false.
 */
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Universal.Http;

namespace Selsatia.Sollemex.Core.Contracts.Commissioning
{
    public interface IDownloadOperation
    {
        Task<HttpClientResult> DownloadAsync(IPhysicalDeviceModel model, Stream input, bool applicationDataReset, CancellationToken cancellationToken, bool uploadSettings = false);
    }
}

/*
 * Implements IDownloadOperation without transferring anything. DownloadAsync ignores the model,
 * stream and token and returns an already completed task holding the result given to the
 * constructor.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

using Selsatia.Sollemex.Core.Progress;
using Selsatia.Sollemex.Modules.Commissioning.Contracts;
using Selsatia.Sollemex.Universal.Http;

namespace Selsatia.Sollemex.Modules.Commissioning.Interfaces
{
  /// <summary>
  /// Download operation that returns a predefined result without downloading anything.
  /// </summary>
  public class DummyDownloadOperation : Progress, IDownloadOperation
  {
    private readonly HttpClientResult result;

    public DummyDownloadOperation(HttpClientResult result)
    {
      this.result = result;
    }

    public void Dispose()
    {
    }

    public Task<Universal.Http.HttpClientResult> DownloadAsync(ICommissioningItemModel model, Stream input, CancellationToken cancellationToken)
    {
      // The task is already complete, so callers get the result at once, even when the token is
      // cancelled.
      return Task.FromResult(this.result);
    }
  }
}

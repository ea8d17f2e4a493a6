/*
 * ResetAsync waits five seconds on a thread-pool thread, then returns a default HttpClientResult.
 * Nothing is reset, and progress values are never changed.
 */
using System.Threading;
using System.Threading.Tasks;

using Selsatia.Sollemex.Core.Progress;
using Selsatia.Sollemex.Modules.Commissioning.Interfaces;
using Selsatia.Sollemex.Universal.Http;

namespace Selsatia.Sollemex.Modules.Commissioning.Models
{
  public class DummyFactoryResetOperation : Progress, IFactoryResetOperation
  {
    public Task<HttpClientResult> ResetAsync()
    {
      return Task.Run(() =>
        {
          Thread.Sleep(5000);
          return new HttpClientResult();
        });
    }
  }
}

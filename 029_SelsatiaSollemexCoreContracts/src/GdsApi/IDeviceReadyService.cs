/*
 * Device-readiness waits: WaitForDeviceReadyAsync takes a connection factory, while
 * RequestDatapointReadyValueAsync takes a live connection plus success and timeout callbacks.
 */
using System;
using System.Threading.Tasks;

namespace Selsatia.Sollemex.Core.Contracts.GdsApi
{
  public interface IDeviceReadyService
  {
    Task<bool> WaitForDeviceReadyAsync(Func<IGdsApiSynchronizer> connection);

    Task RequestDatapointReadyValueAsync(IGdsApiSynchronizer connection, Func<Task> success, Func<Task> timeout);
  }
}

/*
 * Saves the project to a physical device asynchronously, taking a cancellation token and wrapping
 * the HTTP result in a connection command result.
 */
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using Selsatia.Sollemex.Universal.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Selsatia.Sollemex.Core.Contracts.Commissioning
{
    public interface IExportProjectToDeviceOperation
    {
        Task<IConnectionCommandResult<HttpClientResult>> SaveProject(IPhysicalDeviceModel item, CancellationToken cancellationToken);

    }
}

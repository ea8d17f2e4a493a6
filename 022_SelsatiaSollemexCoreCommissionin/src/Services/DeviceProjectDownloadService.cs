/*
 * Fetches the active project from a device over its pooled stateful connection and returns the
 * project's zip stream, or null when there is no connection, no result, or the command fails.
 */
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Selsatia.Sollemex.Core.Commissioning.Interfaces.Services;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.GdsApi;

namespace Selsatia.Sollemex.Core.Commissioning.Services
{
    internal class DeviceProjectDownloadService : IDeviceProjectDownloadService
    {
        /// <summary>
        /// Overwritten by each call with the connection of the latest device.
        /// </summary>
        private IStatefulDeviceConnection statefulDeviceConnection;
        private readonly IStatefulConnectionPool connectionPool;

        public DeviceProjectDownloadService(IStatefulConnectionPool connectionPool)
        {
            this.connectionPool = connectionPool;
        }

        public async Task<Stream> GetStreamFromDevice(IPhysicalDeviceModel device)
        {
            statefulDeviceConnection = connectionPool.GetConnection(device.DeviceId);

            // A missing connection becomes a null result, so the null check below also covers it.
            var result = await (statefulDeviceConnection?.GetActiveProject(CancellationToken.None) ??
                                Task.FromResult((IConnectionCommandResult<IImportedProject>) null))
                .ConfigureAwait(false);
            if (result != null && result.Success)
                return result.Result.ProjectZipStream;
            return null;
        }
    }
}

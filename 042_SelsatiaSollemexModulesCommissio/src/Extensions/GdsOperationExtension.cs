using Selsatia.Sollemex.Core.Interfaces.GdsApi;
using Selsatia.Sollemex.Core.Contracts.Device;
using System.Threading;
using System.Threading.Tasks;

namespace Selsatia.Sollemex.Modules.Commissioning.Extensions
{
    /// <summary>
    /// Download the configuration from device
    /// </summary>
    internal static class GdsOperationExtension
    {
        /// <summary>
        /// Runs the connect, download and disconnect steps on a thread-pool thread so the caller's
        /// thread is not blocked.
        /// </summary>
        public static Task DownloadGdsConfigurationAsync(this IGdsOperation operation, IDeviceModel device, CancellationToken cancellationToken)
        {
            return Task.Run(() =>
                {
                    // Cancellation is checked only before connecting; once the steps have started,
                    // the token does not stop them.
                    cancellationToken.ThrowIfCancellationRequested();
                    // First connect to device
                    operation.Connect(device.DeviceId);
                    try
                    {
                        // Get complete GDS data set from device
                        operation.DownloadGdsConfiguration(device);
                    }
                    finally
                    {
                        // Then disconnect again
                        operation.Disconnect();
                    }
                }, cancellationToken);
        }
    }
}

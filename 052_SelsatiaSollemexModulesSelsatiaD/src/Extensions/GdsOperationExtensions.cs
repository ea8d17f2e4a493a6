/*
 * Polls a device's GDS system properties until a caller predicate accepts them, waiting one minute
 * between attempts. Both failed reads and rejected results are retried. The timeout overload races
 * the polling task against a delay that shares its cancellation source. If the delay wins, it
 * cancels polling and returns whatever the poll finally reports.
 */
using System;
using System.Threading;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Interfaces.GdsApi;
using log4net;
using System.Threading.Tasks;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Extensions
{
    public static class GdsOperationExtensions
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(GdsOperationExtensions));

        public static async Task<bool> GetSystemPropertiesAsync(
            this IGdsOperation gds, string deviceId,
            Predicate<GdsSystemProperties> onSystemState,
            TimeSpan timeout)
        {
            CancellationTokenSource cts = new CancellationTokenSource();
            var systemPropertyTask = GetSystemPropertiesAsync(gds, deviceId, onSystemState, cts.Token);
            // Both tasks share cts.Token, so cancelling on timeout stops the polling loop and its
            // waits together.
            var awakedTask = await Task.WhenAny(systemPropertyTask, Task.Delay(timeout, cts.Token));
            if (awakedTask != systemPropertyTask)
            {
                cts.Cancel();
            }
            // After cancellation the poll finishes its current attempt and returns false, unless
            // that attempt satisfied the predicate.
            var systemState = await systemPropertyTask;
            return systemState;
        }

        public static Task<bool> GetSystemPropertiesAsync(
            this IGdsOperation gds, string deviceId,
            Predicate<GdsSystemProperties> onSystemState, CancellationToken cancellationToken)
        {
            return Task.Run(() =>
            {
                while (!cancellationToken.IsCancellationRequested)
                {
                    try
                    {
                        var systemState = gds.GetSystemProperties(deviceId);
                        // A true result ends polling at once; otherwise the loop waits a minute
                        // and tries again.
                        if (onSystemState(systemState))
                        {
                            return true;
                        }
                        Wait(cancellationToken);
                    }
                    catch (Exception ex)
                    {
                        // Failures are only logged at debug level and retried, so an unreachable
                        // device keeps polling until cancelled.
                        Log.Debug(
                            String.Format("Try to get gds system state failed. [{0}]", deviceId),
                            ex);
                        Wait(cancellationToken);
                    }
                }
                return false;
            });
        }

        private static void Wait(CancellationToken cancellationToken)
        {
            try
            {
                // Cancellation is swallowed here, so the loop's own check is what ends polling.
                Task.Delay(TimeSpan.FromMinutes(1), cancellationToken).Wait(cancellationToken);
            }
            catch (OperationCanceledException)
            {
            }
        }
    }
}

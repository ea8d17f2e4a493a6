/*
 * Checks whether a device reports ready through datapoint 1002 over a GDS API connection, in two
 * ways. WaitForDeviceReadyAsync races a once-per-second polling loop (InWaitForDeviceReady)
 * against a 30-second delay. Both tasks share one cancellation source, so cancelling after either
 * outcome stops whichever task is still running. RequestDatapointReadyValueAsync makes a single
 * read bounded by a 2000 ms delay and reports through callbacks instead of a return value.
 */
namespace Selsatia.Sollemex.Core.Device
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    using Selsatia.Sollemex.Core.Contracts.GdsApi;
    using Selsatia.Sollemex.Universal.Extensions;
    using Selsatia.Sollemex.Universal.Logging;

    using log4net;

    public class DeviceReadyService : IDeviceReadyService
    {
        /// <summary>
        /// Datapoint id read by both wait paths; it is sent in its string form, "1002".
        /// </summary>
        public const int DataPointReadyId = 1002;

        /// <summary>
        /// Milliseconds. It bounds the single read in RequestDatapointReadyValueAsync and is also
        /// the minimum wait before onTimeout is called.
        /// </summary>
        public const int Timeout = 2000;

        public const int DataPointStateId = 1003;

        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(DeviceReadyService));

        private static readonly TimeSpan ReadyTimeOut = TimeSpan.FromSeconds(30);

        public async Task<bool> WaitForDeviceReadyAsync(Func<IGdsApiSynchronizer> connection)
        {
            try
            {
                var cancellationTokenSource = new CancellationTokenSource();
                var deviceReadyTask = this.InWaitForDeviceReady(connection, cancellationTokenSource.Token);
                var delayTask = Task.Delay(ReadyTimeOut, cancellationTokenSource.Token);
                // If the delay wins, the poll is still running; the Cancel below ends its loop at
                // the next check or delay.
                if (await Task.WhenAny(deviceReadyTask, delayTask).ConfigureAwait(false) != deviceReadyTask)
                {
                    Log.Debug($"wait for ready timeout: device {connection}");
                    cancellationTokenSource.Cancel();
                    return false;
                }

                Log.Debug("done waiting for the device - device is ready");
                // The poll has already finished, so this does not block; it rethrows any exception
                // the poll ended with, which the catch turns into false.
                deviceReadyTask.GetAwaiter().GetResult();
                // Stops the 30-second delay task, which would otherwise keep running after
                // success.
                cancellationTokenSource.Cancel();
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        public async Task RequestDatapointReadyValueAsync(IGdsApiSynchronizer connection, Func<Task> success, Func<Task> onTimeout)
        {
            // Started before the read so that the 2000 ms covers the read itself; awaiting it
            // later makes every failure path take the full 2000 ms.
            var delay = Task.Delay(Timeout);
            if (connection != null)
            {
                var getValueTask = connection.GetValueAsync(DataPointReadyId.ToString());
                if (await Task.WhenAny(getValueTask, delay).ConfigureAwait(false) == getValueTask)
                {
                    // A faulted or cancelled read falls through to onTimeout rather than throwing
                    // here.
                    if (getValueTask.Status == TaskStatus.RanToCompletion)
                    {
                        var get = await getValueTask.ConfigureAwait(false);
                        if (!get.HasError && get.Value.ToBool())
                        {
                            await success().ConfigureAwait(false);
                            Log.Debug("device is ready");
                            return;
                        }
                    }
                }
            }

            // Reached on a null connection, a read timeout, an error response or a false value;
            // for example, a read failing after 300 ms still waits about 1700 ms more before
            // onTimeout.
            await delay;
            await onTimeout();
        }
        
        private async Task LogDeviceState(IGdsApiSynchronizer connection)
        {
            // Reads the state datapoint 1003 and logs the whole response.
            var stateResponse = await connection.GetValueAsync(DataPointStateId.ToString()).ConfigureAwait(false);
            Log.Debug($"Got state after device was ready: {stateResponse}");
        }

        private async Task InWaitForDeviceReady(Func<IGdsApiSynchronizer> getConnection, CancellationToken token)
        {
            while (!token.IsCancellationRequested)
            {
                // The factory is called on each pass so that a connection replaced between polls
                // is picked up; a null factory or a null connection counts as not ready.
                var currentEstablishedConnction = getConnection?.Invoke();
                if (currentEstablishedConnction != null)
                {
                    var value = await currentEstablishedConnction.GetValueAsync(DataPointReadyId.ToString()).ConfigureAwait(false);
                    var isReady = value.Value.ToBool();
                    if (isReady)
                    {
                        Log.Debug($"Device {currentEstablishedConnction} is ready");
                        break;
                    }
                }

                Log.Debug($"Device {currentEstablishedConnction} NOT ready ready - waiting");
                // Once the token is cancelled this delay throws, which ends the task in the
                // Canceled state.
                await Task.Delay(1000, token).ConfigureAwait(false);
            }
        }
    }
}

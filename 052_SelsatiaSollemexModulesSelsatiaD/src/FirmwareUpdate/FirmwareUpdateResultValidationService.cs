/*
 * Waits after a firmware update until the device answers as healthy with the expected firmware, or
 * until a timeout runs out. WaitForDevice races a polling loop, GetHealthState, against a delay.
 * Each poll builds a fresh result that starts as offline, and CheckDeviceAndSetResult adds flags
 * to it from the device's system properties. The pooled connection for the device is completed
 * with true on success or with false on timeout. The caller's CancellationTokenSource is shared
 * with the loop, so cancelling it also ends polling.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.FirmwareUpdate;
using Selsatia.Sollemex.Universal.Interfaces.Progress;
using Selsatia.Sollemex.Universal.Logging;

using log4net;
using Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.Interfaces;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate
{
    internal class FirmwareUpdateResultValidationService : IFirmwareUpdateResultValidationService
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(FirmwareUpdateResultValidationService));

        private readonly IStatefulConnectionPool connectionPool;
        private readonly IGdsSystemPropertiesService gdsSystemPropertiesService;
        private readonly Func<IFirmwareUpdateValidationResult> createFirmwareUpdateValidationResultWithOfflineStatus;
        /// <summary>
        /// Pause between failed polls, 10000 ms by default.
        /// </summary>
        private readonly int retryCylcleInMilliSeconds;

        public FirmwareUpdateResultValidationService(IStatefulConnectionPool connectionPool, 
            IGdsSystemPropertiesService gdsSystemPropertiesService,
            Func<IFirmwareUpdateValidationResult> createFirmwareUpdateValidationResultWithOfflineStatus, 
            int retryCylcleInMilliSeconds = 10000)
        {
            this.createFirmwareUpdateValidationResultWithOfflineStatus = createFirmwareUpdateValidationResultWithOfflineStatus;
            this.retryCylcleInMilliSeconds = retryCylcleInMilliSeconds;
            this.connectionPool = connectionPool;
            this.gdsSystemPropertiesService = gdsSystemPropertiesService;
        }

        /// <summary>
        /// If the delay finishes first, or is cancelled through the shared token, the connection is
        /// completed with false and the source is cancelled. The loop then ends after its current
        /// poll, and the worker's last result is returned. Example: with deviceHealthyTimeout
        /// 60000, a device that never passes is polled for about 60 s, and then the last result
        /// comes back.
        /// </summary>
        public async Task<IFirmwareUpdateValidationResult> WaitForDevice(IPackageDeviceModel targetPackage, CancellationTokenSource cancellationTokenSource, IProgress discoveryProgress, int deviceHealthyTimeout, string deviceDescriptionUrl,
            string deviceId, Task deviceIsEnteringConfigurationDelay = null)
        {
            Task<IFirmwareUpdateValidationResult> worker = this.GetHealthState(targetPackage, cancellationTokenSource, discoveryProgress,
                deviceDescriptionUrl, deviceId, deviceIsEnteringConfigurationDelay);

            if (await Task.WhenAny(
                    worker,
                    Task.Delay(
                        TimeSpan.FromMilliseconds(
                            deviceHealthyTimeout),
                        cancellationTokenSource.Token)).ConfigureAwait(false) != worker)
            {
                await this.connectionPool.GetConnection(deviceId).OperationCompletedAsync(false).ConfigureAwait(false);
                cancellationTokenSource.Cancel();
            }
            return await worker;
        }

        /// <summary>
        /// Cancellation is swallowed so that the loop in GetHealthState ends through its own token
        /// check rather than by exception.
        /// </summary>
        private async Task Wait(CancellationToken cancellationToken)
        {
            try
            {
                await Task.Delay(TimeSpan.FromMilliseconds(this.retryCylcleInMilliSeconds),
                    cancellationToken);
            }
            catch (OperationCanceledException)
            {
            }
        }

        private async Task<IFirmwareUpdateValidationResult> GetHealthState(IPackageDeviceModel model, CancellationTokenSource cancellationTokenSource, IProgress discoveryProgress, string deviceDescriptionUrl,
            string deviceId, Task deviceIsEnteringConfigurationDelay)
        {
            IFirmwareUpdateValidationResult result = null;
            while (!cancellationTokenSource.Token.IsCancellationRequested)
            {
                Log.Debug("Checking health state of device");

                 // A new result is made on each pass, so flags from an earlier poll never carry
                 // over.
                 result = this.createFirmwareUpdateValidationResultWithOfflineStatus();
                try
                {
                    // Progress rises by one per poll and stops at 90.
                    if (discoveryProgress.Value < 90)
                    {
                        discoveryProgress.Value++;
                    }

                    Task resultHandler = this.CheckDeviceAndSetResult(model, deviceDescriptionUrl, 
                        deviceId, result);

                    // Each check gets at most 30 seconds. If it has not finished by then, the
                    // result is judged as it stands at that moment.
                    await Task.WhenAny(resultHandler, Task.Delay(TimeSpan.FromSeconds(30))).ConfigureAwait(false);

                    if (!result.Failure)
                    {
                        // When no delay is given, a fixed 4000 ms pause comes before the
                        // connection is completed with true.
                        await (deviceIsEnteringConfigurationDelay ?? Task.Delay(4000)).ConfigureAwait(false);
                        await this.connectionPool.GetConnection(deviceId).OperationCompletedAsync(true)
                            .ConfigureAwait(false);
                        return result;
                    }

                    Log.Debug($"Result currently: {result}");
                    await Wait(cancellationTokenSource.Token).ConfigureAwait(false);
                    Log.Debug("finished waiting");

                }
                catch (Exception e)
                {
                    // Any failure in a pass is logged at debug level and retried after the usual
                    // pause.
                    Log.Debug($"Try to get gds system state failed. [{deviceId}]", e);
                    await Wait(cancellationTokenSource.Token).ConfigureAwait(false);
                }
            }

            Log.Debug("exiting health check");
            // result is null only when the token was already cancelled before the first pass; then
            // a fresh offline result is returned.
            return result ?? new Func<IFirmwareUpdateValidationResult>(() =>
            {
                Log.Info("Cancelled waiting because of timeout");
                return this.createFirmwareUpdateValidationResultWithOfflineStatus.Invoke();
            })();
        }

        /// <summary>
        /// Reads system properties from the pooled connection when it exists and is readable,
        /// otherwise over HTTP from the absolute device description URL. Every exception is
        /// swallowed, which leaves the result in whatever state it had reached.
        /// </summary>
        private async Task CheckDeviceAndSetResult(IPackageDeviceModel model, string deviceDescriptionUrl, string deviceId, IFirmwareUpdateValidationResult result)
        {
            try
            {
                IStatefulDeviceConnection deviceConnection = this.connectionPool.GetConnection(deviceId);
                IGdsSystemProperties currentSystemProperties = null;
                if (deviceConnection != null && deviceConnection.IsReadable)
                {
                    currentSystemProperties =
                        await deviceConnection.GetSystemPropertiesAsync().ConfigureAwait(false);
                }

                if (currentSystemProperties == null)
                {
                    currentSystemProperties = await this.gdsSystemPropertiesService.GetAsync(new Uri(deviceDescriptionUrl, UriKind.Absolute)).ConfigureAwait(false);
                }

                if (currentSystemProperties != null)
                {
                    // The device answered: it is online; maintenance and version mismatch are added to it.
                    result.SetFlags(FirmwareUpdateValidationResultErrorReasonEnum.Online);
                    if (!currentSystemProperties.HealthStates.IsDeviceHealthy())
                    {
                        result.SetFlags(FirmwareUpdateValidationResultErrorReasonEnum.Maintenance);
                    }
                    if (!this.IsFirmwareUpdated(model, currentSystemProperties))
                    {
                        result.SetFlags(FirmwareUpdateValidationResultErrorReasonEnum.FirmwareMismatch);
                    }
                }
            }
            catch (Exception)
            {
                Log.Debug("unable to get health state");
            }
        }

        /// <summary>
        /// A null model counts as updated, and special device packages skip the version check.
        /// Otherwise the versions must be equal under System.Version, so '2.1' on the device does
        /// not match package version 2.1.0, because the build part differs (-1 versus 0).
        /// </summary>
        private bool IsFirmwareUpdated(IPackageDeviceModel model, IGdsSystemProperties currentSystemProperties)
        {
            if (model == null)
            {
                return true;
            }

            return model.IsSpecialDevicePackage ||
                   model.FirmwareVersion.Equals(new Version(currentSystemProperties.FirmwareVersion));
        }
    }
}

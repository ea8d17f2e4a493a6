/*
 * Keeps an observable list of firmware update items built from discovered devices, and runs one
 * firmware update per item. The list is filled at construction from the current discovery
 * collection. It later grows from discovery state events, and both paths use the same add
 * condition. An update downloads the target package, uploads it to the device, then waits for the
 * device to report healthy. Three progress sources feed one weighted aggregate on the item.
 * Status, IsUpdateable, FirmwareVersion and Worker on the item are written as the update moves on,
 * and all three progress sources end at 100 whatever the outcome.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Discovery;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.FirmwareUpdate;
using Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.Interfaces;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.FeatureToggles;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces.Progress;
using Selsatia.Sollemex.Universal.Logging;
using log4net;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate
{
    public class FirmwareUpdateService : IFirmwareUpdateService
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(FirmwareUpdateService));

        private readonly object discoveryMutex = new object();
        /// <summary>
        /// Passed to the result validation service as its wait limit; the default is 1800000,
        /// marked in the constructor as 30 minutes.
        /// </summary>
        private readonly int deviceHealthyTimeout;
        private readonly IFirmwareUploadService firmwareUploadService;
        private readonly Func<IDiscoveredDeviceModel, IFirmwareUpdateItemModel> firmwareUpdateItemModelCreator;
        private readonly Func<IEnumerable<ProgressStep>, IProgressAggregator> progressAggregatorCreator;
        private readonly IDownloadPackageService downloadPackageService;
        private readonly Func<IProgress> createProgressInstance;
        private readonly IFirmwareUpdateResultValidationService firmwareUpdateResultValidationService;
        private readonly IDeviceDiscoveryService deviceDiscoveryService;
        private readonly IDeviceErrorHelper deviceErrorLocalizer;
        /// <summary>
        /// Shared by the initial fill and the event handler, so both apply one rule for which
        /// devices get an item.
        /// </summary>
        private readonly Predicate<IDiscoveredDeviceModel> addCondition;

        public FirmwareUpdateService(
            IFirmwareUploadService firmwareUploadService,
            IDiscoveredDeviceCollection discoveredDeviceCollection,
            Func<IDiscoveredDeviceModel, IFirmwareUpdateItemModel> firmwareUpdateItemModelCreator,
            Func<IEnumerable<ProgressStep>, IProgressAggregator> progressAggregatorCreator,
            IDeviceDiscoveryManager deviceDiscoveryManager,
            IDownloadPackageService downloadPackageService,
            Func<IProgress> createProgressInstance,
            IFirmwareUpdateResultValidationService firmwareUpdateResultValidationService,
            IDeviceDiscoveryService deviceDiscoveryService,
            IDeviceErrorHelper deviceErrorLocalizer,
            Func<string, IDeviceType> createDeviceType,
            int deviceHealthyTimeout = 1800000 /*30 min*/)
        {
            this.deviceErrorLocalizer = deviceErrorLocalizer;
            this.firmwareUpdateResultValidationService = firmwareUpdateResultValidationService;
            this.deviceDiscoveryService = deviceDiscoveryService;
            this.createProgressInstance = createProgressInstance;
            this.firmwareUploadService = firmwareUploadService;
            this.firmwareUpdateItemModelCreator = firmwareUpdateItemModelCreator;
            this.progressAggregatorCreator = progressAggregatorCreator;
            this.deviceHealthyTimeout = deviceHealthyTimeout;
            this.downloadPackageService = downloadPackageService;
            // With the ShowInvalidDevicesInUpdateCenter toggle on, every device passes; otherwise
            // only devices whose type string yields a device type with IsValid pass. The toggle is
            // read on each call, so a change affects later events but not items already listed.
            this.addCondition = (model) => FeatureToggle.Instance[nameof(FeatureTogglesKeys.ShowInvalidDevicesInUpdateCenter)] || createDeviceType(model.Type).IsValid;
            // Items is built only after addCondition is set, because the fill uses it; the event
            // subscription comes last, so events add to an existing list.
            this.Items = this.CreateFirmwareUpdateItems(discoveredDeviceCollection);
            deviceDiscoveryManager.StateEvent += this.DeviceDiscoveryManagerOnStateEvent;
        }

        public SelsatiaObservableCollection<IFirmwareUpdateItemModel> Items { get; }

        public Task UpdateAsync(IFirmwareUpdateItemModel model)
        {
            // The async method runs synchronously at least up to its first await before returning,
            // so logging, progress setup and clearing IsUpdateable happen before Worker is set;
            // Worker then holds the same task the caller gets, faulted after a failed update.
            var task = this.UpdateAsyncInternal(model);
            model.Worker = task;
            return task;
        }

        private async Task UpdateAsyncInternal(IFirmwareUpdateItemModel model)
        {
            Log.InfoFormat("Start firmware update [{0},{1}->{2},{3}]", model.MacAddress, model.FirmwareVersion, model.TargetPackage.FirmwareVersion, model.IpAddress);

            var discoveryProgress = this.createProgressInstance();
            discoveryProgress.IsRunning = true;
            discoveryProgress.Value = 0;

            var uploadProgress = this.createProgressInstance();
            var packageDownloadProgress = this.createProgressInstance();

            // The three weights always add to 100: a downloadable package gives 30 for download,
            // 50 for upload and 20 for discovery, while any other package gives 5, 50 and 45.
            var firmwareSize = model.TargetPackage is IDownloadablePackage ? 30 : 5;
            var discoverySize = model.TargetPackage is IDownloadablePackage ? 20 : 45;

            model.Progress = this.progressAggregatorCreator(new[]
                                                            {
                                                                new ProgressStep(firmwareSize, packageDownloadProgress),
                                                                new ProgressStep(50, uploadProgress),
                                                                new ProgressStep(discoverySize, discoveryProgress)
                                                            });

            // Marks the item as not updateable while the update runs; the success and error paths
            // both set it back to true.
            model.IsUpdateable = false;

            try
            {
                var cancellationTokenSource = new CancellationTokenSource();

                // Replaces any earlier error status before the new attempt; a status without an
                // exception carries the completed texts.
                model.Status = new FirmwareUpdateStatus(exception: null);

                var targetCatalog = await this.downloadPackageService.GetPackage(model.TargetPackage, cancellationTokenSource.Token, packageDownloadProgress);
                // Upload and validation use the catalog returned by the download, not
                // model.TargetPackage, so the order is fixed: download, then upload, then wait for
                // the device.
                await this.firmwareUploadService.UploadAsync(targetCatalog, model.DeviceId, model.DiscoveredDeviceModel, uploadProgress).ConfigureAwait(false);

                var firmwareUpdateValidationResult =
                    await this.firmwareUpdateResultValidationService.WaitForDevice(targetCatalog, cancellationTokenSource, discoveryProgress, this.deviceHealthyTimeout, model.DiscoveredDeviceModel.DeviceDescriptionUrl, model.DeviceId).ConfigureAwait(false);

                // A failed validation becomes an exception so that it reaches the same catch as
                // download and upload failures, carrying the validation's localized error.
                if (firmwareUpdateValidationResult.Failure)
                {
                    throw new FirmwareUpdateServiceException(firmwareUpdateValidationResult.LocalizedError);
                }

                this.UpdateModelOnSuccess(model, targetCatalog.IsSpecialDevicePackage, targetCatalog.FirmwareVersion);
                this.deviceDiscoveryService.Discover(model.IpAddress);
            }
            catch (Exception exception)
            {
                // This is null when no device fault is in the chain; either way it is passed to
                // the localizer with the device's package id.
                var xmlRpcGipsDeviceException = exception.GetInnerException<IXmlRpcGipsDeviceException>();
                var error = await this.deviceErrorLocalizer.GetLocalizedError(xmlRpcGipsDeviceException, model.DiscoveredDeviceModel.PackageId).ConfigureAwait(false);

                this.UpdateModelOnError(model, exception, error);
                // The error status is written to the model before rethrowing, so callers awaiting
                // the task or reading Worker see the fault while the item already shows the error.
                throw;
            }
            finally
            {
                // Runs on both success and failure so that no progress stays running; a step that
                // never started also jumps to 100.
                this.SetProgressToFinished(discoveryProgress);
                this.SetProgressToFinished(uploadProgress);
                this.SetProgressToFinished(packageDownloadProgress);
            }
        }

        private void SetProgressToFinished(IProgress progress)
        {
            progress.Value = 100;
            progress.IsRunning = false;
        }

        private void UpdateModelOnSuccess(IFirmwareUpdateItemModel model, bool isSpecialDevicePackage, Version targetVersion)
        {
            Log.InfoFormat("Firmware update successful [{0}]", model);

            // For a special device package, the shown firmware version is left unchanged, and the
            // status stays the one set when the update began.
            if (!isSpecialDevicePackage)
            {
                model.FirmwareVersion = targetVersion;
                model.Status = new FirmwareUpdateStatus(exception: null);
            }

            model.IsUpdateable = true;
        }

        private void UpdateModelOnError(IFirmwareUpdateItemModel model, Exception exception, string localizedXmlRpcError)
        {
            Log.Error($"Firmware update failed [{model}]", exception);
            model.Status = new FirmwareUpdateStatus(exception, localizedXmlRpcError);
            model.IsUpdateable = true;
        }

        private SelsatiaObservableCollection<IFirmwareUpdateItemModel> CreateFirmwareUpdateItems(IDiscoveredDeviceCollection discoveryModels)
        {
            var items = new SelsatiaObservableCollection<IFirmwareUpdateItemModel>();

            items.Add(discoveryModels.Where(this.addCondition.Invoke).Select(this.firmwareUpdateItemModelCreator));

            return items;
        }

        private void DeviceDiscoveryManagerOnStateEvent(object sender, StateEventEventArgs stateEventEventArgs)
        {
            // Discovery events may arrive concurrently; the lock keeps the check-then-add from
            // adding one device twice, and the dispatched add checks again under the same lock.
            lock (this.discoveryMutex)
            {
                // SingleOrDefault throws if two items share a DeviceId, so this lookup relies on
                // the lock and the recheck below to keep duplicates out of the list.
                var item = this.Items.SingleOrDefault(existing => existing.DeviceId.Equals(stateEventEventArgs.Device.Uid));

                // Only an online event for an unlisted device that passes addCondition adds an
                // item; offline events and known devices change nothing, so this handler never
                // removes items.
                if (stateEventEventArgs.Online && item == null && this.addCondition(stateEventEventArgs.Device))
                {
                    // The add runs later through Dispatch.Action, so another event may add the
                    // same device first; that is why the add checks again under the lock.
                    Dispatch.Action(() =>
                    {
                        lock (this.discoveryMutex)
                        {
                            if (!this.Items.Any(existing => existing.DeviceId.Equals(stateEventEventArgs.Device.Uid)))
                            {
                                this.Items.Add(this.firmwareUpdateItemModelCreator(stateEventEventArgs.Device));
                            }
                        }
                    });
                }
            }
        }
    }
}

/*
 * Tracks the firmware update rows for discovered devices and runs one update per row. The row list
 * is built once from the discovered-device collection, and rows are added later when the discovery
 * manager reports a new device online. UpdateAsync locks the row, uploads the firmware with its
 * own progress, then waits on a ManualResetEvent until the device's pooled connection is idle or
 * disposed and the discovered device reports healthy. The row's Progress aggregates upload and
 * discovery progress. The outcome is written back into the row's status, version and IsUpdateable
 * flag.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using Selsatia.Sollemex.Core.Progress;
using Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.Interfaces;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces.Progress;
using Selsatia.Sollemex.Universal.Logging;
using log4net;
using Version = Selsatia.Sollemex.Universal.Version.Version;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate
{
    public class FirmwareUpdateFindByDiscoveryService : IFirmwareUpdateService
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof (FirmwareUpdateFindByDiscoveryService));
        /// <summary>
        /// Held for the whole lookup-and-add in OnDeviceStateEvent, so two state events for the
        /// same device cannot both find it missing.
        /// </summary>
        private readonly object discoveryMutex = new object();
        /// <summary>
        /// Milliseconds the upload continuation blocks waiting for a healthy device; the default
        /// 3600000 ms is one hour.
        /// </summary>
        private readonly int deviceHealthyTimeout;
        private readonly IStatefulConnectionPool connectionPool;
        private readonly IFirmwareUploadService firmwareUploadService;
        private readonly IDeviceDiscoveryManager discoveryManager;
        private readonly Func<IDiscoveredDeviceModel, IFirmwareUpdateItemModel> firmwareUpdateItemModelCreator;
        private readonly Func<IEnumerable<ProgressStep>, IProgressAggregator> progressAggregatorCreator;

        public FirmwareUpdateFindByDiscoveryService(IFirmwareUploadService firmwareUploadService,
            IDiscoveredDeviceCollection discoveredDeviceCollection,
            IDeviceDiscoveryManager discoveryManager,
            Func<IDiscoveredDeviceModel, IFirmwareUpdateItemModel> firmwareUpdateItemModelCreator,
            Func<IEnumerable<ProgressStep>, IProgressAggregator> progressAggregatorCreator,
            IStatefulConnectionPool connectionPool,
            int deviceHealthyTimeout = 3600000)
        {
            this.connectionPool = connectionPool;
            this.firmwareUploadService = firmwareUploadService;
            this.discoveryManager = discoveryManager;
            this.firmwareUpdateItemModelCreator = firmwareUpdateItemModelCreator;
            this.progressAggregatorCreator = progressAggregatorCreator;
            this.deviceHealthyTimeout = deviceHealthyTimeout;
            // Built from the collection's current contents; the StateEvent subscription below only
            // adds devices reported afterwards.
            Items = CreateFirmwareUpdateItems(discoveredDeviceCollection);
            discoveryManager.StateEvent += OnDeviceStateEvent;
        }

        public SelsatiaObservableCollection<IFirmwareUpdateItemModel> Items { get; private set; }

        public Task UpdateAsync(IFirmwareUpdateItemModel firmwareUpdateModel)
        {
            Log.InfoFormat("Start firmware update [{0},{1},{2}]", firmwareUpdateModel.MacAddress, firmwareUpdateModel.TargetCatalogItem.FirmwareVersion, firmwareUpdateModel.IpAddress);
            // Throws ArgumentException before any row state changes if the row is not updateable.
            CheckModel(firmwareUpdateModel);

            // Cleared so a second UpdateAsync on the same row fails in CheckModel; only
            // UpdateModelOnError or the Major < 1 branch of UpdateModelOnSuccess set it back to
            // true.
            firmwareUpdateModel.IsUpdateable = false;
            IProgress discoveryProgress = new Progress();
            IProgress uploadProgress = new Progress();

            discoveryProgress.IsRunning = true;
            discoveryProgress.Value = 0;

            // Equal weights of 50, so the aggregate reaches half when one of the two progresses is
            // complete.
            firmwareUpdateModel.Progress = progressAggregatorCreator(new[]
            { new ProgressStep(50, uploadProgress), new ProgressStep(50, discoveryProgress) });

            IStatefulDeviceConnection connection = connectionPool.GetConnection(firmwareUpdateModel.DeviceId);
            var waitForDiscoveryEvent = new ManualResetEvent(false);

            // Returns true and releases the waiting continuation only if the connection is
            // Disposed or Idle and the device is healthy. The target firmware must also match the
            // current firmware, or the target's Major must be below 1. Other states, such as
            // UpdatingProxy, return false without changes.
            Predicate<IFirmwareUpdateItemModel> checkDeviceStatus = model =>
            {
                switch (connection.State)
                {
                    case ConnectionState.Disposed:
                    case ConnectionState.Idle:
                        if (model.DiscoveredDeviceModel.IsDeviceHealthy() &&
                            (model.TargetFirmwareMatchesCurrentFirmware || new Version((model.TargetCatalogItem.FirmwareVersion)).Major < 1))
                        {
                            waitForDiscoveryEvent.Set();
                            UpdateModelOnSuccess(model);
                            return true;
                        }
                        break;
                }

                return false;
            };

            // Reruns the status check on every property change of the connection, so a state
            // change or healthy report can end the wait.
            PropertyChangedEventHandler waitForDevice =
                (sender, args) => { checkDeviceStatus(firmwareUpdateModel); };

            // The continuation runs whether the upload succeeded or faulted, so the cleanup in
            // finally always happens.
            Task task = firmwareUploadService.UploadAsync(firmwareUpdateModel.TargetCatalogItem,
                    firmwareUpdateModel.DeviceId,
                    uploadProgress)
                .ContinueWith(t =>
                {
                    try
                    {
                        if (t.IsFaulted)
                        {
                            // Waiting on a faulted task rethrows its failure as an
                            // AggregateException, which sends it through the catch below.
                            t.Wait();
                        }

                        // While the proxy is updating, the device cannot pass the check yet, so
                        // only the change handler is attached. Otherwise the check runs once now,
                        // because a device that is already healthy may raise no further property
                        // change.
                        if (connection.State.Equals(ConnectionState.UpdatingProxy))
                        {
                            connection.PropertyChanged += waitForDevice;
                        }
                        else if (!checkDeviceStatus(firmwareUpdateModel))
                        {
                            connection.PropertyChanged += waitForDevice;
                        }

                        // Blocks the continuation's thread until the event is set or the timeout
                        // passes.
                        if (!waitForDiscoveryEvent.WaitOne(deviceHealthyTimeout))
                        {
                            throw new FirmwareUpdateServiceException("Device not discovered in healthy state after " +
                               deviceHealthyTimeout + " [ms]");
                        }
                    }
                    catch (Exception exception)
                    {
                        Log.Error(firmwareUpdateModel.ToString(), exception);
                        UpdateModelOnError(firmwareUpdateModel, exception);
                        // Rethrown so the returned task, which is also stored in Worker, ends
                        // faulted.
                        throw;
                    }
                    finally
                    {
                        // Both progresses end at 100 and stopped on success, timeout and error
                        // alike. The handler is detached so later connection changes no longer
                        // touch this row.
                        SetProgressValuesToFinished(discoveryProgress);
                        SetProgressValuesToFinished(uploadProgress);
                        connection.PropertyChanged -= waitForDevice;
                    }
                });
            // Stored on the row so the running update can be reached through it.
            firmwareUpdateModel.Worker = task;
            return task;
        }

        private static void CheckModel(IFirmwareUpdateItemModel model)
        {
            if (!model.IsUpdateable)
            {
                throw new ArgumentException(string.Format("Model is not in updatable state (uid={0})", model.DeviceId));
            }
        }

        private void SetProgressValuesToFinished(IProgress progress)
        {
            progress.Value = 100;
            progress.IsRunning = false;
        }

        private void UpdateModelOnSuccess(IFirmwareUpdateItemModel model)
        {
            Log.InfoFormat("Firmware update successful ({0})", model);
            // For a target with Major of at least 1, the row takes the target version and stays
            // locked. With a Major of 0, only IsUpdateable is restored, and the version and status
            // are left as they were.
            if (new Version(model.TargetCatalogItem.FirmwareVersion).Major >= 1)
            {
                model.FirmwareVersion = model.TargetCatalogItem.FirmwareVersion;
                model.IsUpdateable = false;
                model.Status = new FirmwareUpdateStatus(exception: null);
            }
            else
            {
                model.IsUpdateable = true;
            }
        }

        private void UpdateModelOnError(IFirmwareUpdateItemModel model, Exception exception)
        {
            // Unlocks the row so the update can be retried, and wraps the failure in an
            // AggregateException for the status.
            model.IsUpdateable = true;
            model.Status = new FirmwareUpdateStatus(new AggregateException(exception));
        }

        private SelsatiaObservableCollection<IFirmwareUpdateItemModel> CreateFirmwareUpdateItems(
            IDiscoveredDeviceCollection discoveryModels)
        {
            var firmwareUpdateItems = new SelsatiaObservableCollection<IFirmwareUpdateItemModel>();
            // Creates one row per discovered device through the injected factory.
            firmwareUpdateItems.AddRange(discoveryModels.Select(m => firmwareUpdateItemModelCreator(m)));

            return firmwareUpdateItems;
        }

        private void OnDeviceStateEvent(object sender, StateEventEventArgs stateEventEventArgs)
        {
            lock (discoveryMutex)
            {
                // SingleOrDefault throws if two rows share the device's Uid.
                IFirmwareUpdateItemModel existingDevice = Items.SingleOrDefault(item => item.DeviceId.Equals(stateEventEventArgs.Device.Uid));

                // Only online devices that have no row yet are added. Offline events and known
                // devices change nothing, and rows are never removed here.
                if (stateEventEventArgs.Online && existingDevice == null)
                {
                    Dispatch.Action(() => Items.Add(firmwareUpdateItemModelCreator(stateEventEventArgs.Device)),
                        DispatcherPriority.Normal, false);
                }
            }
        }
    }
}

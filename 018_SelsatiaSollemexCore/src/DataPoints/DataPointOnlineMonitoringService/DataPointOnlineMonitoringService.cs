/*
 * Tracks live data point values of physical devices through connections from a pool. Starting a
 * device checks authorization, subscribes to the connection's value-change event and adds the
 * device to Monitoring. It then fetches the process view asynchronously, which fills the
 * URN-to-model map and replays the current values. Change events are routed by URN to the mapped
 * models. Stopping a device removes it and unsubscribes, and the shared map is cleared once
 * Monitoring is empty. ignoreInitialValues and valuesInitialized are single fields shared by every
 * monitored device.
 */
using log4net;
using Prism.Events;
using Prism.Mvvm;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Events;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Responses;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.GdsApi.Events;
using Selsatia.Sollemex.Core.GdsApi.Events.Parsers;
using Selsatia.Sollemex.Core.GdsApi.Responses;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Logging;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace Selsatia.Sollemex.Core.DataPoints.DataPointOnlineMonitoringService
{
    public class DataPointOnlineMonitoringService : BindableBase, IDataPointOnlineMonitoringService, IDataPointOnlineMonitoringInformation, IWeakEventListenerHost
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(DataPointOnlineMonitoringService));

        /// <summary>
        /// Connections are looked up by device id, so every call for a device reaches the same
        /// pooled connection.
        /// </summary>
        private readonly IStatefulConnectionPool connectionPool;
        private readonly IEntityAddressingScheme dataPointUrnService;
        private readonly IAsyncResultNotifier resultNotifier;
        /// <summary>
        /// Keyed by URN; shared across all monitored devices and emptied entirely once no
        /// device is monitored any more.
        /// </summary>
        private readonly IDictionary<string, IDataPointModel> dataPointModelsMap = new Dictionary<string, IDataPointModel>();

        /// <summary>
        /// The flag is overwritten by each StartMonitoringAsync call, so the most recent call's
        /// value applies to events from all devices.
        /// </summary>
        private bool ignoreInitialValues = false;
        /// <summary>
        /// Set to false while a process view fetch is pending and to true when it finishes, whether
        /// it succeeded or not.
        /// </summary>
        private bool valuesInitialized = false;

        public DataPointOnlineMonitoringService(IStatefulConnectionPool connectionPool, IEntityAddressingScheme dataPointUrnService, IAsyncResultNotifier resultNotifier, IEventAggregator eventAggregator)
        {
            WeakEventListenerCollection = new WeakEventListenerCollection();

            this.resultNotifier = resultNotifier;
            this.dataPointUrnService = dataPointUrnService;
            this.connectionPool = connectionPool;

            Monitoring = new SelsatiaObservableCollection<IPhysicalDeviceModel>();
            
           // ToList takes a copy because StopMonitoring removes devices from Monitoring, and
           // removing items while enumerating the live collection would throw.
           eventAggregator?.GetEvent<ClosedProjectEvent>()?.Subscribe(_ => Monitoring.ToList().Foreach(StopMonitoring));
        }

        public ObservableCollection<IPhysicalDeviceModel> Monitoring { get; }

        public WeakEventListenerCollection WeakEventListenerCollection { get; }

        public async Task<bool> StartMonitoringAsync(IPhysicalDeviceModel device, IEnumerable<IDataPointModel> dataPointModels, bool ignoreInitialValues = false)
        {
            this.ignoreInitialValues = ignoreInitialValues;
            // A failed registration removes the device from Monitoring in case an earlier start
            // had added it.
            if (!await RegisterDevice(device).ConfigureAwait(false))
            {
                SetIsMonitoring(device, false);
                return false;
            }

            // The fetch is started but not awaited, so true is returned before the current values
            // have arrived.
            GetCurrentValues(device, dataPointModels);

            // RegisterDevice has already added the device, and SetIsMonitoring ignores a device
            // that is already present.
            SetIsMonitoring(device, true);
            return true;
        }

        public void StopMonitoring(IPhysicalDeviceModel device)
        {
            // The device is removed first so the Monitoring.Count check below already reflects
            // this stop.
            SetIsMonitoring(device, false);

            if (device != null)
            {
                IStatefulDeviceConnection connection = GetConnection(device);
                if (connection != null)
                {
                    // Each successful RegisterDevice adds one subscription, and this removes one.
                    connection.OnValueChanged -= GdsApiSynchronizer_OnDataPointValue;
                }
            }

            // Clears the mappings only when no device is monitored any more, so other
            // still-monitored devices keep receiving updates.
            if (Monitoring.Count == 0)
            {
                dataPointModelsMap.Clear();
            }
        }

        /// <summary>
        /// Only data points whose Read flag is set are considered, and when two models share a URN
        /// the first one keeps the entry. The process view is then matched against them by URN.
        /// </summary>
        public void GetCurrentValues(IPhysicalDeviceModel device, IEnumerable<IDataPointModel> dataPointModels)
        {
            IDictionary<string, IDataPointModel> readableDatapoints = new Dictionary<string, IDataPointModel>();
            foreach (var dp in dataPointModels.Where(dp => dp.OperationFlags.Read))
            {
                var urn = dataPointUrnService.GetUrn(dp);
                if (!readableDatapoints.ContainsKey(urn))
                {
                    readableDatapoints.Add(urn, dp);
                }
            }

            // fetch current values since there might have been an update between the initial fetch and the subscription start
            valuesInitialized = false;
            // GetConnection throws if device is null; the fetch is not awaited, and a faulted or
            // canceled task is logged as a failure inside the continuation.
            GetConnection(device).GetProcessViewAsync(false).ContinueWith(task =>
            {
                // task.Result is read only when the task ran to completion, because reading it on
                // a faulted or canceled task would throw.
                if (task.Status == TaskStatus.RanToCompletion && task.Result.Success)
                {
                    foreach (IGdsProcessViewEntry e in task.Result.Result.DataPoints)
                    {
                        if (readableDatapoints.ContainsKey(e.Urn))
                        {
                            // The map entry is written before the synthetic event is dispatched,
                            // because the handler ignores URNs that are not in the map.
                            dataPointModelsMap[e.Urn] = readableDatapoints[e.Urn];
                            // valuesInitialized is still false at this point, so with
                            // ignoreInitialValues set these replayed values are dropped by the
                            // handler.
                            GdsApiSynchronizer_OnDataPointValue(
                                this,
                                new GdsEventForValueChanged()
                                {
                                    Id = e.Id,
                                    Urn = e.Urn,
                                    Old = string.Empty,
                                    New = e.State,
                                    State = GdsEventForValueChangedParserV1.ParseState(e.ValueState),
                                    Error = new GdsResponseError(0, string.Empty, string.Empty)
                                });
                        }
                    }
                }
                else
                {
                    // The log records the unsuccessful result when the task completed, and the
                    // exception otherwise.
                    Log.Info($"GetProcessView failed {(task.Status == TaskStatus.RanToCompletion ? (object)task.Result : task.Exception)}");
                }
                valuesInitialized = true;
            },
            TaskContinuationOptions.ExecuteSynchronously);
        }

        /// <summary>
        /// The URN string is sent with identification type Id.
        /// </summary>
        public Task<IConnectionCommandResult<IGdsResponseForGetValue>> GetSpecificDataPointValue(IPhysicalDeviceModel device, string dataPointUrn)
        {
            return GetConnection(device).GetValueAsEvent(dataPointUrn, Selsatia.Sollemex.Core.Contracts.GdsApi.Requests.GdsApiIdentificationType.Id);
        }

        public async Task<bool> SetDataPointValue(IPhysicalDeviceModel device, string dataPointUrn, string value)
        {
            // Only the Success flag is returned; an exception thrown by the connection call
            // propagates to the caller.
            var result = await GetConnection(device).SetDataPointValueAsync(dataPointUrn, value).ConfigureAwait(false);
            return result.Success;
        }

        private void GdsApiSynchronizer_OnDataPointValue(object sender, IGdsEventForValueChanged valueChanged)
        {
            // Events are dropped while ignoreInitialValues is set and a fetch is pending.
            if (this.ignoreInitialValues && !valuesInitialized)
            {
                // Ignore valueChanged event
                return;
            }

            if (valueChanged != null && valueChanged.Urn != null && dataPointModelsMap.ContainsKey(valueChanged.Urn))
            {
                // A non-zero error code triggers a warning notification and log entries, but the
                // value is still passed on to the model below.
                if (valueChanged.Error.Code != 0)
                {
                    var msg = string.Format(Resources.Resources.DataPointValueCantSet, valueChanged.Urn);
                    resultNotifier.Notify(msg, InfoMessageEventLevel.Warning);
                    Log.Error(msg);
                    Log.Error(valueChanged.Error.Code);
                    Log.Error(valueChanged.Error.Text);
                    Log.Error(valueChanged.Error.Hint);
                }

                // ReSharper disable once PossibleNullReferenceException
                if (dataPointModelsMap.ContainsKey(valueChanged.Urn))
                {
                    // ReSharper disable once PossibleNullReferenceException
                    dataPointModelsMap[valueChanged.Urn].UpdateGdsValue(valueChanged);
                }
            }
        }

        private IStatefulDeviceConnection GetConnection(IPhysicalDeviceModel device)
        {
            // A null device throws here, so every public method that calls this needs a non-null
            // device.
            return connectionPool.GetConnection(device.DeviceId);
        }

        private async Task<bool> RegisterDevice(IPhysicalDeviceModel device)
        {
            IStatefulDeviceConnection deviceConnection = GetConnection(device);
            ICheckAuthorizationResult result = await deviceConnection.CheckAuthorizationAsync(true).ConfigureAwait(false);
            // A null result counts as not authorized, because null == true is false.
            if (result?.AuthorizedAndReadable == true)
            {
                // When the connection stops being readable, the device is stopped automatically;
                // Register(this) ties the observer to this service's weak listener collection.
                PropertyObserverFactory.CreateStatic(deviceConnection, () => deviceConnection.IsReadable, _ =>
                {
                    if (!deviceConnection.IsReadable)
                    {
                        StopMonitoring(device);
                    }
                }, false).Register(this);
                deviceConnection.OnValueChanged += GdsApiSynchronizer_OnDataPointValue;
                SetIsMonitoring(device, true);

                return true;
            }
           
            return false;
        }

        /// <summary>
        /// The device is added or removed only when its membership actually changes, so repeated
        /// calls with the same state do nothing, and a null device is ignored.
        /// </summary>
        private void SetIsMonitoring(IPhysicalDeviceModel device, bool state)
        {
            if (device != null)
            {
                if (!state && Monitoring.Contains(device))
                {
                    Monitoring.Remove(device);
                }

                else if (state && !Monitoring.Contains(device))
                {
                    Monitoring.Add(device);
                }
            }
        }
    }
}

/*
 * Tracks and drives the configuration of one physical device's components over a stateful device
 * connection. Each DeviceId change fetches a connection from the pool, rewires the property
 * observers and the value-changed subscription, and requests the current configuration state and
 * progress whenever the connection is readable. ExecuteCommissioning first sends the component
 * list to the device, then writes "1" to the trigger datapoint. Value changes are forwarded to the
 * datapoint handler together with this item. Status keeps the most severe result seen. Awaiting
 * the item waits for the reads held in the shared task list.
 */
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using log4net;
using Selsatia.Sollemex.Core.Commissioning.Interfaces;
using Selsatia.Sollemex.Core.Commissioning.Models.CommissioningOperation;
using static Selsatia.Sollemex.Core.Commissioning.Models.CommissioningOperation.ConfigurationResultFactory;
using Selsatia.Sollemex.Core.Commissioning.Models.GdsResponseHandling;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Events;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Requests;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Responses;
using Selsatia.Sollemex.Core.Contracts.UsageStatistics;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Mvvm;
using Selsatia.Sollemex.Resources;
using System;
using System.Collections.Generic;
using IResult = Selsatia.Sollemex.Core.Contracts.Commissioning.IResult;

namespace Selsatia.Sollemex.Core.Commissioning.Models
{
    /// <summary>
    /// Bindable properties use the base class Get/Set, so observers, including the one registered
    /// in the constructor on ConfiguringStatus, are notified of each change.
    /// </summary>
    internal class ConfigurableCommissioningItem :
        NotifyBindableBase, IConfigurableCommissioningItemInternal
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(ConfigurableCommissioningItem));

        private readonly IConfigurationChannelUrnService configurationChannelUrnService;
        private readonly IConfigureSpecificComponentsService configureSpecificComponentsService;
        private readonly IConfigurableCommissioningComponentStateTracker configurableCommissioningComponentStateTracker;
        private readonly IStatefulConnectionPool connectionPool;
        private readonly IDatapointValueHandler datapointValueChangedHandler;
        /// <summary>
        /// GetOverallConfigurationStatus clears this list and refills it, while
        /// ApplyStateOfComponentConfiguration only appends, so state retrievals stay in it until
        /// the next clear.
        /// </summary>
        private readonly ICollection<Task> tasks = new List<Task>();
        private readonly IConfigurationStateRetriever configurationStateRetriever;
        private readonly IConfigurationResultFactory configurationResultFactory;
        private readonly IUsageStatisticsTriggerService triggerService;
        /// <summary>
        /// Backs Results; SetConfiguringStatus clears it, so the list only holds results added
        /// since the last reported state.
        /// </summary>
        private readonly SelsatiaObservableCollection<IResult> resultItems = new SelsatiaObservableCollection<IResult>();

        /// <summary>
        /// Both observers watch the current connection; UpdateConnectionObserver replaces them on
        /// reassignment and Dispose releases them.
        /// </summary>
        private PropertyObserver<IStatefulDeviceConnection> readableObserver;
        private PropertyObserver<IStatefulDeviceConnection> stateObserver;
        /// <summary>
        /// Remembers which connection has ConfigurationDataPointValueChanged attached, so that
        /// handler can be detached when another connection takes its place.
        /// </summary>
        private IStatefulDeviceConnection oldConnection;

        public ConfigurableCommissioningItem(
            IPhysicalDeviceModel physicalDeviceModel, IStatefulConnectionPool connectionPool,
            IChannelSimpleModel configurationChannel,
            IObservableCollection<IConfigurableCommissioningComponent> configurableCommissioningComponents,
            Func<IChannelSimpleModel, IConfigurationChannelUrnService> createConfigurationChannelUrnService,
            IConfigureSpecificComponentsService configureSpecificComponentsService,
            IConfigurableCommissioningComponentStateTracker configurableCommissioningComponentStateTracker,
            IDatapointValueHandler gdsValueHandler,
            Func<IConfigurationChannelUrnService, IConfigurationStateRetriever> createComponentsStateRetriever,
            IConfigurationResultFactory configurationResultFactory,
            IUsageStatisticsTriggerService triggerService)
        {
            Model = physicalDeviceModel;
            this.connectionPool = connectionPool;
            datapointValueChangedHandler = gdsValueHandler;
            this.configurationResultFactory = configurationResultFactory;
            this.triggerService = triggerService;
            this.configureSpecificComponentsService = configureSpecificComponentsService;
            this.configurableCommissioningComponentStateTracker = configurableCommissioningComponentStateTracker;

            // Either factory may be null; the matching service then stays null, and every method
            // that resolves a URN or retrieves component states needs it set.
            configurationChannelUrnService = createConfigurationChannelUrnService?.Invoke(configurationChannel);
            configurationStateRetriever = createComponentsStateRetriever?.Invoke(configurationChannelUrnService);
            ConfigurableCommissioningComponents = configurableCommissioningComponents;

            // Registering on DeviceId makes each reassignment fetch a connection and rewire
            // observers; the next line reads DeviceConnection, so a connection must already be
            // assigned by then.
            PropertyObserverFactory.CreateStatic(physicalDeviceModel, "DeviceId", OnDeviceAssignmentChanged, true)
                .Register(this);
            GetOverallConfigurationStatus(DeviceConnection);

            // Keeps IsRunning in step with every ConfiguringStatus change; SetConfiguringStatus
            // also calls UpdateIsRunning directly.
            PropertyObserverFactory.CreateStatic(this, "ConfiguringStatus", UpdateIsRunning).Register(this);
        }

        public IPhysicalDeviceModel Model { get; private set; }

        public bool IsRunning
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public IObservableCollection<IConfigurableCommissioningComponent> ConfigurableCommissioningComponents { get; private set; }

        public ConfigurationStatesEnum ConfiguringStatus
        {
            get { return Get<ConfigurationStatesEnum>(); }
            private set { Set(value); }
        }

        public IResult Status
        {
            get { return Get<IResult>(); }
            private set { Set(value); }
        }

        /// <summary>
        /// OnDeviceAssignmentChanged replaces this; setting it from outside does not move the
        /// observers or the value-changed subscription that UpdateConnectionObserver attaches.
        /// </summary>
        public IStatefulDeviceConnection DeviceConnection { get; set; }

        public double Progress
        {
            get { return Get<double>(); }
            set { Set(value); }
        }

        public IObservableCollection<IResult> Results   { get { return resultItems; } }

        /// <summary>
        /// Writes "0" to the same Configure-Components datapoint that TriggerConfiguration sets to
        /// "1". The write is started but not awaited, so the method returns at once and its outcome
        /// is not checked.
        /// </summary>
        public void AbortConfiguration()
        {
            var configuringComponentsUrn = configurationChannelUrnService.GetConfigurationUrn("Configure-Components");
            DeviceConnection.SetDataPointValueAsync(configuringComponentsUrn, "0").ConfigureAwait(false);
        }

        /// <summary>
        /// Clearing results before the state change means each newly reported state starts with an
        /// empty Results list.
        /// </summary>
        public void SetConfiguringStatus(ConfigurationStatesEnum configurationState)
        {
            resultItems.Clear();
            ConfiguringStatus = configurationState;
            UpdateIsRunning(this);
        }

        public void AddResultItem(IResult result)
        { 
            resultItems.Add(result);
        }

        /// <summary>
        /// Task.WhenAll takes the tasks present at this moment, for example the two reads from
        /// GetOverallConfigurationStatus plus any state retrievals added since; if one of them
        /// faults, awaiting the item rethrows.
        /// </summary>
        public TaskAwaiter GetAwaiter() { return Task.WhenAll(tasks).GetAwaiter(); }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// In-progress states only log. Finished, aborted, failed, bus-unavailable and sabotage
        /// states read the per-component states and then fire the usage-statistics trigger. Any
        /// other value reads the states without the trigger. Exceptions are logged, not thrown.
        /// </summary>
        public async Task GetConfigurationResultAfterConfigurationDone(ConfigurationStatesEnum configuringStatus)
        {
            try
            {
                Log.Debug($"CONFIGURING: ConfigurationStatus: {configuringStatus}");
                switch (configuringStatus)
                {
                    case ConfigurationStatesEnum.ConfigurationCurrentlyRunning:
                    case ConfigurationStatesEnum.CollectComponentInformation:
                    case ConfigurationStatesEnum.AbortInProgress:
                    {
                        Log.Info(configuringStatus);
                        break;
                    }

                    case ConfigurationStatesEnum.ConfigurationSuccessfullyFinished:
                    case ConfigurationStatesEnum.ConfigurationWasAborted:
                    case ConfigurationStatesEnum.ConfigurationProcessFailed:
                    case ConfigurationStatesEnum.BusNotAvailable:
                    case ConfigurationStatesEnum.SabotageProtection:
                    {
                        await ApplyStateOfComponentConfiguration().ConfigureAwait(false);
                        triggerService.TriggerFromConfigurationFinished(Model);
                        break;
                    }

                    default:
                    {
                        await ApplyStateOfComponentConfiguration().ConfigureAwait(false);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error("Failed to get value for Components-State", ex);
            }
        }

        public void SetProgress(double progress) { Progress = progress; }

        /// <summary>
        /// Status starts at Success so later SetStatus calls compare against a clean level. A
        /// missing Configure-Components URN stops with an error. A missing Configuring-Components
        /// URN only adds a warning, and its null or empty URN is still passed to the configure
        /// service.
        /// </summary>
        public async Task ExecuteCommissioning()
        {
            try
            {
                Status = new Result { Status = ResultLevel.Success };
                Log.Info("CONFIGURING: Starting device configuration");

                var configurationChannelUrn = configurationChannelUrnService.GetConfigurationUrn("Configure-Components");
                if (string.IsNullOrEmpty(configurationChannelUrn))
                {
                    CreateErrorDueToUnsupportedConfigurationChannel();
                    return;
                }

                var setComponentsForConfigurationChannelUrn = configurationChannelUrnService.GetConfigurationUrn("Configuring-Components");
                if (string.IsNullOrEmpty(setComponentsForConfigurationChannelUrn))
                {
                    CreateWarningDueToUnsupportedConfigurationChannel();
                }

                var resultSetComponents = await configureSpecificComponentsService.Configure(
                    setComponentsForConfigurationChannelUrn,
                    ConfigurableCommissioningComponents,
                    Model.PackageId,
                    DeviceConnection).ConfigureAwait(false);

                // Equals against the nullable status is false for a null result or a null Status,
                // so configuration is triggered unless the component step explicitly returned
                // Error.
                if (ResultLevel.Error.Equals(resultSetComponents?.Status) == false) //the Warning case is still There, we dont want it as an error but as a warning
                {
                    await TriggerConfiguration(configurationChannelUrn).ConfigureAwait(false);
                }
                else
                {
                    Log.Info($"CONFIGURING: Configuration not started because of ({resultSetComponents})");
                }
            }
            catch (Exception ex)
            {
                Log.Error("Failed to start configuration", ex);
                var result = new Result { Status = ResultLevel.Error, SystemMessage = ex.ToString() };
                resultItems.Add(result);
                Status = result;
            }
        }

        /// <summary>
        /// Keeps the most severe level. Error replaces any non-Error status. Warning replaces
        /// anything except Error or an existing Warning. Other levels are taken only when Status is
        /// null. Example: starting at Success, the sequence Warning, Success, Error leaves Warning,
        /// Warning, then Error. A null value changes nothing except a null Status.
        /// </summary>
        public void SetStatus(IResult value)
        {
            switch (value?.Status)
            {
                case ResultLevel.Error:
                {
                        if (Status?.Status != value.Status) Status = value;
                            break;
                }
                case ResultLevel.Warning:
                {
                    if (!ResultLevel.Error.Equals(Status?.Status) && Status?.Status != value.Status) Status = value;
                            break;
                }

                default:
                {
                    if (Status == null) Status = value;
                    break;
                }
            }
        }

        /// <summary>
        /// Resetting to Success before re-reading lets later results be folded in from a fresh
        /// level.
        /// </summary>
        public void UpdateOverallStatus()
        {
            ResetOverallStatus();
            GetOverallConfigurationStatus(DeviceConnection);
        }
        public void ResetOverallStatus()
        {
            Status = new Result { Status = ResultLevel.Success };
        }

        /// <summary>
        /// Adding the retrieval to tasks before awaiting it lets a concurrent await of this item
        /// wait for it too.
        /// </summary>
        private async Task ApplyStateOfComponentConfiguration()
        {
            var getStateOfComponentConfigurationTask = GetStateOfComponentConfiguration();
            tasks.Add(getStateOfComponentConfigurationTask);
            await getStateOfComponentConfigurationTask.ConfigureAwait(false);
        }

        /// <summary>
        /// Runs on every DeviceId change; which connection object comes back for the id is decided
        /// by the pool.
        /// </summary>
        private void OnDeviceAssignmentChanged(IPhysicalDeviceModel physicalDeviceModel)
        {
            DeviceConnection = connectionPool.GetConnection(physicalDeviceModel.DeviceId);
            UpdateConnectionObserver();
        }

        /// <summary>
        /// IsRunning takes the write's success flag, and a null result leaves it unchanged. Only an
        /// explicit false adds an Error result, so a null result records nothing.
        /// </summary>
        private async Task TriggerConfiguration(string urn)
        {
            var resultTriggerConfiguration = await DeviceConnection.SetDataPointValueAsync(urn, "1").ConfigureAwait(false);
            IsRunning = resultTriggerConfiguration?.Success ?? IsRunning;
            if (resultTriggerConfiguration?.Success == false)
            {
                Log.Warn($"Trigger configuration failed. See {resultTriggerConfiguration}");
                var result = new Result { Status = ResultLevel.Error, SystemMessage = resultTriggerConfiguration?.ToString() };
                AddResultItem(result);
                Status = result;
            }
        }

        private void CreateErrorDueToUnsupportedConfigurationChannel()
        {
            Log.Fatal("Unable to trigger configuration because the urn was not found on datapoint Configure-Components");
            IResult result = new Result
            {
                ErrorDetail = Resources.Resources.IncompatibleConfigurationChannel,
                SystemMessage = "OBVOBEX <==> Device incompatible: Channel and or datapoint to trigger configuration not found",
                Status = ResultLevel.Error
            };

            AddResultItem(result);
            Status = result;
        }

        /// <summary>
        /// Sets Status directly, overwriting the Success set at the start of ExecuteCommissioning;
        /// execution continues afterwards.
        /// </summary>
        private void CreateWarningDueToUnsupportedConfigurationChannel()
        {
            Log.Error("Unable to set list of components for configuration, " +
                      "because the urn was not found on datapoint Configure-Components");
            IResult result = new Result
            {
                ErrorDetail = "OBVOBEX <==> Device incompatible: Unable to find Configuring-Components channel",
                SystemMessage = "Channel and or datapoint to set list of components not found",
                Status = ResultLevel.Warning
            };

            AddResultItem(result);
            Status = result;
        }

        /// <summary>
        /// An offline or unauthorized connection always reports not running. Otherwise only the
        /// three in-progress states count as running. Example: AbortInProgress on an online
        /// connection gives true, while ConfigurationWasAborted gives false.
        /// </summary>
        private void UpdateIsRunning(IConfigurableCommissioningOperation obj)
        {
            if (!(DeviceConnection.IsOffline || DeviceConnection.IsUnauthorized))
            {
                IsRunning = obj.ConfiguringStatus == ConfigurationStatesEnum.ConfigurationCurrentlyRunning ||
                            obj.ConfiguringStatus == ConfigurationStatesEnum.CollectComponentInformation ||
                            obj.ConfiguringStatus == ConfigurationStatesEnum.AbortInProgress;
            }
            else
            {
                IsRunning = false;
            }
        }

        /// <summary>
        /// Detaches from the current connection and drops both observers; the false path does
        /// nothing.
        /// </summary>
        private void Dispose(bool isdisposing)
        {
            if (isdisposing)
            {
                DeviceConnection.OnValueChanged -= ConfigurationDataPointValueChanged;
                readableObserver?.Dispose();
                stateObserver?.Dispose();
                readableObserver = null;
                stateObserver = null;
            }
        }

        /// <summary>
        /// Returns early when the connection is not readable; the readable observer calls this
        /// again when IsReadable changes. Clearing tasks first means awaiting the item then covers
        /// only these two requests and any later state retrievals.
        /// </summary>
        private void GetOverallConfigurationStatus(IStatefulDeviceConnection statefulDeviceConnection)
        {
	        if (!statefulDeviceConnection.IsReadable) return;
	        
	        tasks.Clear();
	        tasks.Add(GetCurrentConfiguration("Configuration-State"));
	        tasks.Add(GetCurrentConfiguration("Configuration-Progress"));
        }

        /// <summary>
        /// Only success or error of the request is logged; the returned value itself is not used
        /// here. A failed result without an error flag logs nothing.
        /// </summary>
        private async Task GetCurrentConfiguration(string datapointName)
        {
            var urn = configurationChannelUrnService.GetConfigurationUrn(datapointName);
            if (!string.IsNullOrEmpty(urn))
            {
                var resultGetState = await DeviceConnection.GetValueAsEvent(urn, GdsApiIdentificationType.Urn, true, false).ConfigureAwait(false);
                if (resultGetState.Success)
                {
                    Log.Debug($"request to {datapointName} succeeded");
                }
                else if (resultGetState.Result?.HasError == true)
                {
                    Log.Warn($"Request for configuration ({datapointName}) failed. See {resultGetState}");
                }
            }
            else
            {
                Log.Warn($"Unable to get {datapointName}");
            }
        }

        /// <summary>
        /// Forwards every value change on the connection to the handler, passing this item as the
        /// operation to update.
        /// </summary>
        private void ConfigurationDataPointValueChanged(object sender, IGdsEventForValueChanged valueChangeEvent)
        {
            datapointValueChangedHandler.Handle(valueChangeEvent, this);
        }

        /// <summary>
        /// Old observers and the old event subscription are removed before new ones are made, so a
        /// reassigned device stops feeding the previous connection's changes into this item.
        /// oldConnection then points at the new connection for the next swap.
        /// </summary>
        private void UpdateConnectionObserver()
        {
            readableObserver?.Dispose();
            stateObserver?.Dispose();
            if (oldConnection != null) oldConnection.OnValueChanged -= ConfigurationDataPointValueChanged;
            // The readable observer re-runs the state and progress reads whenever IsReadable
            // changes. The state observer recomputes IsRunning when the connection state changes,
            // for example on going offline.
            readableObserver = PropertyObserverFactory.CreateStatic(DeviceConnection, () => DeviceConnection.IsReadable, GetOverallConfigurationStatus);
            stateObserver = PropertyObserverFactory.CreateStatic(DeviceConnection, () => DeviceConnection.State, _ => UpdateIsRunning(this));
            DeviceConnection.OnValueChanged += ConfigurationDataPointValueChanged;
            oldConnection = DeviceConnection;
        }

        /// <summary>
        /// For each component state returned, a result is built with the package id, folded into
        /// Status through SetStatus, and applied to the components by the tracker. Exceptions that
        /// escape reach the catch in GetConfigurationResultAfterConfigurationDone.
        /// </summary>
        private async Task GetStateOfComponentConfiguration()
        {
            var gdsComponentStates = await configurationStateRetriever.GetComponentStates(Model).TryConfigureAwait();
            foreach (var gdsComponentState in gdsComponentStates)
            {
                var result = await configurationResultFactory.From(gdsComponentState, Model.PackageId).ConfigureAwait(false);
                Log.Debug(result);
                SetStatus(result);
                configurableCommissioningComponentStateTracker.ApplyStateFromGds(
                    gdsComponentState: gdsComponentState,
                    configurableCommissioningComponents: ConfigurableCommissioningComponents,
                    devicePackageId: Model?.PackageId);
            }
        }

        /// <summary>
        /// Builds the resource key by prefixing the state code with ConfigurationState_, so code X
        /// looks up ConfigurationState_X. ResourceManager.GetString returns null when no such key
        /// exists.
        /// </summary>
        internal static class GdsDeviceChannelConfigurationStateLocalizer
        {
            internal static string GetLocalizedConfiguringStatus(string configurationStateCode)
            {
                return GdsDeviceChannelConfigurationStates.ResourceManager.GetString("ConfigurationState_" + configurationStateCode);
            }
        }
    }
}

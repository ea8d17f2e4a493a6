/*
 * Follows one device's configuration run live by listening to value-change events on that device's
 * stateful connection and to changes of its IsConfiguring flag. Events are told apart by the last
 * colon-separated segment of their URN, and each relevant one triggers a refresh of component
 * states through the state updater. Configuration-state events also feed the progress group
 * handler and the notification handler, and current-component events are logged with the time
 * spent on the previous component. Start must be called to subscribe, and disposing the returned
 * object removes the subscriptions.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;
using Selsatia.Sollemex.Core.Commissioning.DualTec.Services;
using Selsatia.Sollemex.Core.Commissioning.Interfaces;
using Selsatia.Sollemex.Core.Commissioning.ViewModels.ProgressGroups;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Events;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Logging;
using log4net;

namespace Selsatia.Sollemex.Core.Commissioning.Models
{
    internal class ComponentsConfigurationStateLiveTracker : IWeakEventListenerHost, IComponentsConfigurationStateLiveTracker, IDisposable
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(ComponentsConfigurationStateLiveTracker));
        private readonly ICurrentComponentHandler currentComponentParser;
        private readonly IComponentsConfigurationStateUpdater componentsConfiguringStateUpdater;
        private readonly IPhysicalDeviceModel physicalDeviceModel;
        private readonly IStatefulDeviceConnection statefulDeviceConnection;
        private readonly IDualTecCommissioningMode commissioningMode;
        private readonly IConfigurationProgressGroupHandler configurationProgressGroupHandler;
        private readonly IDualTecCommissioningNotificationHandler dualTecCommissioningNotificationHandler;
        /// <summary>
        /// Time of the last current-component change; null at the start of a run, so the first call
        /// to LogDuration only records a start point.
        /// </summary>
        private DateTime? lastTimeStampOfCurrentComponentChange;
        /// <summary>
        /// Starts as plain text rather than a URN, so the first Current-Component event differs
        /// from it and is logged and applied.
        /// </summary>
        private string lastUrn = "no progress received so far.";

        public WeakEventListenerCollection WeakEventListenerCollection { get; } = new WeakEventListenerCollection();

        [SuppressMessage("ReSharper", "ConvertConstructorToMemberInitializers")]
        public ComponentsConfigurationStateLiveTracker(
            ICurrentComponentHandler currentComponentParser,
            IComponentsConfigurationStateUpdater componentsConfiguringStateUpdater,
            IPhysicalDeviceModel physicalDeviceModel,
            IStatefulConnectionPool statefulConnectionPool,
            IDualTecCommissioningMode commissioningMode,
            IConfigurationProgressGroupHandler configurationProgressGroupHandler,
            IDualTecCommissioningNotificationHandler dualTecCommissioningNotificationHandler)
        {
            // The connection is looked up once and kept for the tracker's lifetime; Start and
            // Dispose subscribe to and unsubscribe from this same instance.
            statefulDeviceConnection = statefulConnectionPool.GetConnection(physicalDeviceModel?.DeviceId);
            this.currentComponentParser = currentComponentParser;
            this.componentsConfiguringStateUpdater = componentsConfiguringStateUpdater;
            this.physicalDeviceModel = physicalDeviceModel;
            this.commissioningMode = commissioningMode;
            this.configurationProgressGroupHandler = configurationProgressGroupHandler;
            this.dualTecCommissioningNotificationHandler = dualTecCommissioningNotificationHandler;
        }

        public IDisposable Start()
        {
            // Subscribing with a method group lets Dispose remove exactly this handler again.
            statefulDeviceConnection.OnValueChanged += TryHandleDatapointValueEvent;
            // The IsConfiguring observer is registered against this object, which as
            // IWeakEventListenerHost owns the WeakEventListenerCollection that Dispose clears.
            PropertyObserverFactory.CreateStatic(statefulDeviceConnection,
                () => statefulDeviceConnection.IsConfiguring,
                OnIsConfiguringChanged).Register(this);

            // Returning the tracker itself means that disposing the result runs Dispose below.
            return this;
        }

        public void Dispose()
        {
            WeakEventListenerCollection.DisposeItemsAndClear();
            statefulDeviceConnection.OnValueChanged -= TryHandleDatapointValueEvent;
        }

        private void ResetPropertiesFromLastConfigurationRun()
        {
            // Replaces the previous run's URN, so the first component of the next run is treated
            // as new even if it has the same URN as the last component of this run.
            lastUrn = "no progress any more";
            lastTimeStampOfCurrentComponentChange = null;
        }

        private void OnIsConfiguringChanged(IStatefulDeviceConnection sdc)
        {
            // When the configuration starts a onValueChanged event would happen and the configurationState is available.
            // But when the device is offline and just became online I need to fetch the configurationState actively.
            if (sdc.IsConnected)
            {
                Log.Info("CONFIGURING: Device became online. Starting update of components.");
                // The returned task is not awaited, so the refresh runs on its own; it starts on
                // any IsConfiguring change while connected, both when configuring begins and when
                // it ends.
                componentsConfiguringStateUpdater.Update();
            }
        }

        /// <summary>
        /// The method is async void to match the event delegate; the try/catch turns any exception
        /// from the awaited handling into a log entry instead of letting it escape an async void
        /// method.
        /// </summary>
        private async void TryHandleDatapointValueEvent(object sender, IGdsEventForValueChanged valueChangeEvent)
        {
            try
            {
                await HandleDatapointValueEvent(sender, valueChangeEvent).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                Log.Error($"Failed to handle data point event. Exception: [{e}]");
            }
        }

        private async Task HandleDatapointValueEvent(object sender, IGdsEventForValueChanged valueChangeEvent)
        {
            Log.Info($"HandleDatapointValueEvent {valueChangeEvent}");
            // The case is chosen by the text after the last colon, e.g. "a:b:Current-Component"
            // selects Current-Component; a null event or URN yields null and, like any other
            // segment, matches no case, so the event is only logged.
            switch (valueChangeEvent?.Urn?.Split(':').LastOrDefault())
            {
                case "Configuration-State":
                    if (!string.IsNullOrEmpty(valueChangeEvent.New))
                    {
                        // Progress groups receive the raw state text before the component states
                        // are refreshed and the state is interpreted.
                        configurationProgressGroupHandler.Update(physicalDeviceModel.DeviceId, valueChangeEvent.New);

                        await componentsConfiguringStateUpdater.Update().ConfigureAwait(false);

                        // Enum.Parse accepts a member name or numeric text; any other text throws
                        // here after the progress and component updates have already run, and
                        // TryHandleDatapointValueEvent logs it. The notification handler gets the
                        // value mapped by ConfigurationStates.From instead.
                        var configurationState = (ConfigurationStatesEnum)Enum.Parse(typeof(ConfigurationStatesEnum), valueChangeEvent.New);
                        UpdateNotificationHandler(ConfigurationStates.From(valueChangeEvent.New));
                        if (ConfigurationStatesEnum.CollectComponentInformation.Equals(configurationState))
                        {
                            // Entering CollectComponentInformation begins a new run, so the URN
                            // and timestamp of the previous run are cleared.
                            ResetPropertiesFromLastConfigurationRun();
                        }
                    }
                    else
                    {
                        Log.Warn($"event {valueChangeEvent?.Urn?.Split(':').LastOrDefault()} received but new value is null or empty");
                    }
                    break;
                case "Components-State-Changed":
                    await componentsConfiguringStateUpdater.Update().ConfigureAwait(false);
                    break;
                case "Current-Component":
                    // The parser used depends on the device's package id.
                    var gdsCurrentComponent = currentComponentParser.Parse(valueChangeEvent, physicalDeviceModel.PackageId);
                    // Repeated events for the same component are ignored, so duration logging and
                    // the refresh happen once per component change.
                    if (lastUrn != gdsCurrentComponent.Urn)
                    {
                        Log.Info($"Currently configuring {gdsCurrentComponent}");
                        LogDuration(gdsCurrentComponent);
                        lastUrn = gdsCurrentComponent.Urn;
                        await componentsConfiguringStateUpdater.Update().ConfigureAwait(false);
                    }
                    break;
            }
        }

        private void UpdateNotificationHandler(ConfigurationStatesEnum currentConfigurationState)
        {
            dualTecCommissioningNotificationHandler?.HandleConfigurationState(currentConfigurationState);
        }

        private void LogDuration(IGdsCurrentComponent gdsCurrentComponent)
        {
            // DateTime.Now is local wall-clock time, so a clock change between two components
            // distorts the logged duration.
            var now = DateTime.Now;
            if (lastTimeStampOfCurrentComponentChange.HasValue)
            {
                var difference = now - lastTimeStampOfCurrentComponentChange.Value;
                Log.Info($"Component configuration duration {difference} ({gdsCurrentComponent})");
            }
            lastTimeStampOfCurrentComponentChange = now;
        }
    }
}

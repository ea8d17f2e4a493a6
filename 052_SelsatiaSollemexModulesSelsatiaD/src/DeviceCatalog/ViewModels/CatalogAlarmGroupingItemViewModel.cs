/*
 * Catalog item for the alarm grouping that tracks the project's alarm-system physical device and
 * its pooled stateful connection, and lets the user ask for the components learned into that
 * device. The constructor picks the current alarm device and watches the physical device
 * collection, the device's DeviceId and the connection's IsReadable; each change ends in a change
 * notice for ActionToolTip. The command first handles a missing device, then an unpaired one by
 * starting pairing, and otherwise checks authorization on the connection. A flag that is true only
 * while the command runs decides whether a components-discovered event is reported to the user.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Assistant;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Logging;
using Prism.Events;
// ReSharper disable All

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.DeviceCatalog.ViewModels
{
    using Resources = Selsatia.Sollemex.Resources.Resources;

    public class CatalogAlarmGroupingItemViewModel : CatalogGroupingItemViewModel, ICatalogAlarmGroupingItemViewModel
    {
        private readonly IDevicesCollectionProvider devicesCollectionProvider;
        private readonly IStatefulConnectionPool statefulConnectionPool;
        private readonly IDevicePairService devicePairService;
        private readonly IAsyncResultNotifier asyncResultNotifier;
        private readonly IAssistant assistantState;

        private IPhysicalDeviceModel alarmDevice;
        private IStatefulDeviceConnection alarmDeviceConnection;

        private PropertyObserver<IPhysicalDeviceModel> devicePropertyObserver;
        private PropertyObserver<IStatefulDeviceConnection> deviceConnectionPropertyObserver;
        /// <summary>
        /// Set at the start of GetLearnedInAlarmSystemComponents and reset on each of its return
        /// paths.
        /// </summary>
        private bool userTriggeredDiscoveredComponents;

        public CatalogAlarmGroupingItemViewModel(
            DeviceCatalogContext catalogContext,
            DeviceCatalogGrouping grouping,
            IObservableCollection<ICatalogItemViewModel> children,
            IBuildingAndDevicesViewConfiguration buildingAndDevicesViewConfiguration,
            ITagFactory tagFactory,
            IDevicesCollectionProvider devicesCollectionProvider,
            IStatefulConnectionPool statefulConnectionPool,
            IDevicePairService devicePairService,
            IAsyncResultNotifier asyncResultNotifier,
            IEventAggregator eventAggregator,
            IAssistant assistantState,
            ICurrentProjectProvider currentProjectProvider)
            : base(catalogContext, grouping, children, buildingAndDevicesViewConfiguration, tagFactory, eventAggregator,
                currentProjectProvider)
        {
            this.devicesCollectionProvider = devicesCollectionProvider;
            this.statefulConnectionPool = statefulConnectionPool;
            this.devicePairService = devicePairService;
            this.asyncResultNotifier = asyncResultNotifier;
            this.assistantState = assistantState;

            GetLearnedInAlarmSystemComponentsCommand = new RelayCommand(_ => GetLearnedInAlarmSystemComponents(),
                _ => CanGetLearnedInAlarmSystemComponents());

            // Because of the null-conditional call, no subscription is made if the aggregator
            // returns no event.
            eventAggregator.GetEvent<AlarmComponentsDiscoveredEvent>()?.Subscribe(OnAlarmComponentsDiscoveredEvent);

            // Runs after the fields are assigned, because it reads devicesCollectionProvider and
            // statefulConnectionPool.
            InitializeDeviceInformation();
        }

        public ICommand GetLearnedInAlarmSystemComponentsCommand { get; }

        /// <summary>
        /// Read from the assistant state on each get; this class raises no change notice for it.
        /// </summary>
        public bool ShowLearnedInAlarmSystemComponents => assistantState.ComponentsStepActive;

        public string ActionToolTip
        {
            get
            {
                // The checks run in order of precedence: missing device, missing pairing, then
                // readability; for example, a paired device whose connection is readable gets the
                // already-shown text.
                if (NoAs2InProject())
                    return Resources.CatalogAlarmGroupingActionToolTipNoDevice;
                if (As2NotPaired())
                    return Resources.CatalogAlarmGroupingActionToolTipPairing;
                if (CanGetLearnedInAlarmSystemComponents())
                    return Resources.CatalogAlarmGroupingActionToolTipShow;

                return Resources.CatalogAlarmGroupingActionToolTipAlreadyShown;
            }
        }

        private void InitializeDeviceInformation()
        {
            UseThisDevice(GetAlarmDevice());

            // Any change to the physical device collection rechecks which device is the alarm
            // device.
            new CollectionObserverFactory()
                .Observe(devicesCollectionProvider.GetAllPhysicalDevices())
                .OnChangeDo(_ => OnPhysicalDevicesChanged())
                .Register(this);
        }

        private bool CanGetLearnedInAlarmSystemComponents()
        {
            
            // The command is disabled only when a connection exists and is readable; with no
            // device or no connection it stays enabled, and running it then reports the missing
            // device or starts pairing.
            if ( alarmDeviceConnection?.IsReadable == true)
                return false;
            
            return true;
        }

        /// <summary>
        /// As an async void method started by the relay command, it returns to the command at its
        /// first await, and nothing awaits its completion.
        /// </summary>
        private async void GetLearnedInAlarmSystemComponents()
        {
            userTriggeredDiscoveredComponents = true;

            if (NoAs2InProject())
            {
                asyncResultNotifier.Notify(
                    Resources.CatalogAlarmGroupingNotificationNoAlarmDevice, InfoMessageEventLevel.Info);
                userTriggeredDiscoveredComponents = false;
                return;
            }

            if (As2NotPaired())
            {
                // On this path pairing takes the place of the component query, so after a
                // successful pairing the command has to be run again.
                var result =
                    await devicePairService.Execute(alarmDevice, DevicePairContext.Discovered).ConfigureAwait(false);
                // The static Equals returns false when the result or its Result is null, so a
                // missing result counts as not aborted.
                if (Equals(ResultEnum.Abort, result?.Result))
                    asyncResultNotifier.Notify(
                        Resources.CatalogAlarmGroupingNotificationNoAlarmDevice, InfoMessageEventLevel.Info);
                userTriggeredDiscoveredComponents = false;
                return;
            }

            // The connection was assigned by UseCurrentConnection once the device had a DeviceId,
            // which As2NotPaired has just confirmed; with ConfigureAwait(false), the code after
            // each await may run off the UI thread.
            var checkAuthorizationResult = await alarmDeviceConnection.CheckAuthorizationAsync(true).ConfigureAwait(false);
            if(checkAuthorizationResult?.Canceled == true)
            {
                userTriggeredDiscoveredComponents = false;
                return;
            }
            // Only an explicit false reports the device as unavailable; a null result falls to the
            // else branch and only refreshes the tooltip.
            if(checkAuthorizationResult?.AuthorizedAndReadable == false)
                asyncResultNotifier.Notify(
                            Resources.CatalogAlarmGroupingNotificationDeviceUnavailable, InfoMessageEventLevel.Info);
            else
                            NotifyCurrentState();

            userTriggeredDiscoveredComponents = false;
        }

        private bool NoAs2InProject()
        {
            return alarmDevice == null;
        }

        private bool As2NotPaired()
        {
            // A device without a DeviceId counts as unpaired; with no device at all this also
            // returns true, which is why NoAs2InProject is checked first.
            return string.IsNullOrEmpty(alarmDevice?.DeviceId);
        }

        private void NotifyCurrentState()
        {
            RaisePropertyChanged(nameof(ActionToolTip));
        }

        private IPhysicalDeviceModel GetAlarmDevice()
        {
            // Uses whatever device the provider returns for the Alarm system type.
            return devicesCollectionProvider.GetPhysicalDeviceBy(device =>
                device.SystemType.Equals(SystemTypeEnum.Alarm));
        }

        private void CheckForChangedAlarmDevice()
        {
            var device = GetAlarmDevice();
            // The comparison is by reference: observers are rebuilt only when a different object,
            // or null, becomes the alarm device, but the tooltip is refreshed on every collection
            // change.
            if (alarmDevice != device)
            {
                UseThisDevice(device);
            }

            NotifyCurrentState();
        }

        private void UseThisDevice(IPhysicalDeviceModel deviceModel)
        {
            alarmDevice = deviceModel;

            // Disposing the old observer first means a replaced device no longer triggers
            // UseCurrentConnection; for a null device no new observer is created.
            devicePropertyObserver?.Dispose();

            // The connection is fetched here for a device that is already paired, and again
            // whenever its DeviceId changes.
            if (deviceModel != null)
                devicePropertyObserver = PropertyObserverFactory.CreateStatic(alarmDevice,
                    () => alarmDevice.DeviceId, _ => UseCurrentConnection());
            if (!As2NotPaired())
                UseCurrentConnection();
        }

        private void UseCurrentConnection()
        {
            // The connection is taken from the pool by DeviceId; the old connection observer is
            // then replaced, so only the current connection's IsReadable changes refresh the
            // tooltip.
            alarmDeviceConnection = statefulConnectionPool.GetConnection(alarmDevice.DeviceId);

            deviceConnectionPropertyObserver?.Dispose();
            deviceConnectionPropertyObserver = PropertyObserverFactory.CreateStatic(alarmDeviceConnection,
                () => alarmDeviceConnection.IsReadable, _ => OnIsReadableChanged());
        }

        private void OnPhysicalDevicesChanged()
        {
            CheckForChangedAlarmDevice();
        }

        private void OnIsReadableChanged()
        {
            NotifyCurrentState();
        }

        private void OnAlarmComponentsDiscoveredEvent(AlarmComponentsDiscoveredEvent.AlarmComponentsDiscoveredEventArgs eventArgs)
        {
            // Events that arrive while no user-started request is running are ignored; a count
            // above zero is formatted into the found message, and zero gives the none-found
            // message.
            if(userTriggeredDiscoveredComponents){
            if (eventArgs.Count > 0)
            {
                asyncResultNotifier.Notify(
                   string.Format( Resources.CatalogAlarmGroupingNotificationComponentsFound,eventArgs.Count), InfoMessageEventLevel.Info);
                
            }
            else
            {
                    asyncResultNotifier.Notify(
                   Resources.CatalogAlarmGroupingNotificationNoComponentsFound, InfoMessageEventLevel.Info);
            }
            }
        }
    }
}

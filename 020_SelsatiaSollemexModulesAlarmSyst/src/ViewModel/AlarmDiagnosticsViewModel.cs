/*
 * Drives an alarm diagnostics view with two item lists, standard diagnostics and installer test,
 * built from the single alarm physical device and its alarm components, and kept in step as
 * devices or components are added or removed. Entering the view starts online monitoring of every
 * item data point plus a fixed set of control-unit and security-area state data points, reads the
 * current test-run state and subscribes to sub-device configuration changes; leaving stops
 * monitoring and disposes the data point observers. Starting or stopping the installer test goes
 * through a dialog or a confirmation and writes the Test-Run data point, while the state the
 * device reports drives TestRunning, the selected tab, which list has monitoring disabled, the
 * status text and a one-second countdown. Lookups through relevantDeviceDataPoints return null
 * until StartMonitoring has built that list, so entry steps run in a fixed order.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Security.Authentication;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces.Parser;
using Selsatia.Sollemex.Modules.AlarmSystem.Properties;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Requests;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Responses;
using Selsatia.Sollemex.CustomControls;
using Selsatia.Sollemex.Interactivity.DialogHelper;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Mvvm;
using Selsatia.Sollemex.Universal.Types;
using log4net;
using Prism.Interactivity.InteractionRequest;
using Prism.Regions;

namespace Selsatia.Sollemex.Modules.AlarmSystem.ViewModel
{
    using Resources = Selsatia.Sollemex.Modules.AlarmSystem.Properties.Resources;

    public partial class AlarmDiagnosticsViewModel : NotifyBindableBase, IAlarmDiagnosticsViewModel, INavigationAware
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(AlarmDiagnosticsViewModel));

        /// <summary>
        /// Logical names matched against data points of the alarm sub device's channels; most are
        /// looked up on the control unit channel, Uptime on a device channel type and Arm-State on
        /// each security area channel.
        /// </summary>
        private const string DataPointTestRunResultName = "Test-Run-Result";
        private const string DataPointTestRunName = "Test-Run";
        private const string DataPointTestRunStateName = "Test-Run-State";
        private const string DataPointUptimeName = "Uptime";
        private const string DataPointConfigurationModeStateName = "Configuration-Mode-State";
        private const string DataPointKeypadSettingModeStateName = "Keypad-Setting-Mode-State";
        private const string DataPointInstallerTestEndTimeName = "Test-Run-End-Time";
        private const string DataPointSecurityAreaArmStateName = "Arm-State";

        private readonly IDevicesCollectionProvider devicesCollectionProvider;
        private readonly IAlarmComponentService componentService;
        private readonly IRepositoryFactory repositoryFactory;
        private readonly IDataPointOnlineMonitoringService dataPointOnlineMonitoringService;
        private readonly IChannelService channelService;
        /// <summary>
        /// Called once per list for the device, so StandardItems and InstallerTestItems each hold
        /// their own item instance with its own values and monitoring flag.
        /// </summary>
        private readonly Func<IPhysicalDeviceModel, IAlarmDiagnosticsDeviceViewModel> deviceItemCreator;
        private readonly Func<IAlarmComponentModel, IAlarmDiagnosticsComponentViewModel> componentItemCreator;
        private readonly IEntityAddressingScheme entityAddressingScheme;
        private readonly IStatefulConnectionPool connectionPool;
        private readonly IDialogService dialogService;
        /// <summary>
        /// Builds the run-installer-mode dialog view model from the device and the current
        /// relevantDeviceDataPoints, which are null if monitoring was never started.
        /// </summary>
        private readonly Func<IPhysicalDeviceModel, IEnumerable<IDataPointModel>, IAlarmRunInstallerModeViewModel> alarmRunInstallerModeViewModelCreator;
        private readonly IDiagnosticResultParser diagnosticResultParser;

        /// <summary>
        /// The one alarm device; stays null until GetAlarmDevice finds it and is set back to null
        /// when the device disappears, which also resets the lists, connection and observers.
        /// </summary>
        private IPhysicalDeviceModel physicalDeviceModel;
        /// <summary>
        /// Ticks once per second (interval set in the constructor) while a test runs; each tick
        /// takes one second off timerRemaining.
        /// </summary>
        private DispatcherTimer currentRuntimeTimer = new DispatcherTimer();
        /// <summary>
        /// Remaining test time shown through LabelRemainingTimeContent; zero whenever the timer is
        /// reset.
        /// </summary>
        private TimeSpan timerRemaining = new TimeSpan(0, 0, 0, 0);

        /// <summary>
        /// Every ObserveDataPointMonitoringValueChanges call adds one observer here;
        /// DeinitializeDataPointObservers disposes and empties the list.
        /// </summary>
        private readonly List<PropertyObserver<IDataPointModel>> datapointObservers = new List<PropertyObserver<IDataPointModel>>();
        /// <summary>
        /// Fetched from the pool once per device model; its configuration-changed event restarts
        /// monitoring while the view is shown.
        /// </summary>
        private IStatefulDeviceConnection statefulDeviceConnection;

        private bool containsRepeater;
        /// <summary>
        /// Set from the Test-Run-State value in InitInstallerTestState ("1" sets the first flag,
        /// "2" the second) and used to choose the InstallerTestStatus text.
        /// </summary>
        private bool directConnectionTestRunning;
        private bool repeaterConnectionTestRunning;
        /// <summary>
        /// Results are shown only when this is non-null and no test is running, see
        /// ShouldShowInstallerTestResults.
        /// </summary>
        private IDiagnosticResult diagnosticResult;
        /// <summary>
        /// Built once by InitRelevantDeviceDataPoints and cleared when the alarm device is removed;
        /// GetDataPointFromInternalList returns null while it is null.
        /// </summary>
        private IEnumerable<IDataPointModel> relevantDeviceDataPoints;

        public AlarmDiagnosticsViewModel(IDevicesCollectionProvider devicesCollectionProvider, IAlarmComponentService componentService, Func<IPhysicalDeviceModel, IAlarmDiagnosticsDeviceViewModel> deviceItemCreator,
                                         Func<IAlarmComponentModel, IAlarmDiagnosticsComponentViewModel> componentItemCreator, IRepositoryFactory repositoryFactory, IDataPointOnlineMonitoringService dataPointOnlineMonitoringService,
                                         IChannelService channelService, IEntityAddressingScheme entityAddressingScheme, InteractionRequest<Confirmation> interactionRequest, IStatefulConnectionPool connectionPool,
                                         IDialogService dialogService, Func<IPhysicalDeviceModel, IEnumerable<IDataPointModel>, IAlarmRunInstallerModeViewModel> alarmRunInstallerModeViewModelCreator,
                                         IDiagnosticResultParser diagnosticResultParser)
        {
            // All dependencies are stored before Initialize runs, because Initialize already looks
            // up the device, its connection and components.
            this.devicesCollectionProvider = devicesCollectionProvider;
            this.componentService = componentService;
            this.deviceItemCreator = deviceItemCreator;
            this.componentItemCreator = componentItemCreator;
            this.repositoryFactory = repositoryFactory;
            this.dataPointOnlineMonitoringService = dataPointOnlineMonitoringService;
            this.channelService = channelService;
            this.entityAddressingScheme = entityAddressingScheme;
            this.connectionPool = connectionPool;
            this.dialogService = dialogService;
            this.alarmRunInstallerModeViewModelCreator = alarmRunInstallerModeViewModelCreator;
            UserConfirmationRequest = interactionRequest;
            this.diagnosticResultParser = diagnosticResultParser;

            // Creates both lists and tries to find the device; if it is absent now,
            // OnDevicesChanged or OnEnterView picks it up later.
            Initialize();
            // Works before monitoring starts because the end-time data point is found through the
            // channel repository, not through relevantDeviceDataPoints.
            InitializeDataPointObservers();

            // The cast requires the device collection to raise collection change events;
            // OnDevicesChanged then tracks the alarm device appearing or disappearing.
            new CollectionObserverFactory().Observe((INotifyCollectionChanged)this.devicesCollectionProvider.GetAllPhysicalDevices())
                                           .OnChangeDo(OnDevicesChanged)
                                           .Register(this);

            // The handler is attached once here; later StartTimer and ResetTimer only start and
            // stop the same timer.
            currentRuntimeTimer.Tick += RuntimeTimerTick;
            currentRuntimeTimer.Interval = TimeSpan.FromSeconds(1);
        }

        #region properties

        /// <summary>
        /// Both lists receive the device item first; InstallerTestItems omits keyfob components, so
        /// it can be shorter than StandardItems.
        /// </summary>
        public SelsatiaObservableCollection<IAlarmDiagnosticsItemViewModel> StandardItems { get; set; }
        public SelsatiaObservableCollection<IAlarmDiagnosticsItemViewModel> InstallerTestItems { get; set; }

        public string AlarmDiagnosticsHelpText => Resources.AlarmDiagnosticsHelpText;
        public string AlarmDiagnosticsInstallerHelpText => Resources.AlarmDiagnosticsInstallerHelpText;

        /// <summary>
        /// PreselectTab forces this to 1 whenever a test is running.
        /// </summary>
        public int SelectedTabIndex { get => Get<int>(); set => Set(value); }

        /// <summary>
        /// True while the device reports Test-Run-State "1" or "2"; changed only through
        /// InitInstallerTestState and OnInstallerTestRunningChanged.
        /// </summary>
        public bool TestRunning
        {
            get => Get<bool>();
            private set => Set(value);
        }

        /// <summary>
        /// Set together with RepeaterTestRunning and the two completed flags by
        /// InitTestCompletionInfo from the old and new state values.
        /// </summary>
        public bool InstallerTestRunning
        {
            get => Get<bool>();
            private set => Set(value);
        }

        public bool RepeaterTestRunning
        {
            get => Get<bool>();
            private set => Set(value);
        }

        /// <summary>
        /// Reflects containsRepeater as last evaluated from the current component list.
        /// </summary>
        public bool RepeaterTestRequiered => containsRepeater;

        /// <summary>
        /// Computed on each read, so it changes as soon as diagnosticResult or TestRunning changes.
        /// </summary>
        public bool ShouldShowInstallerTestResults => diagnosticResult != null && !TestRunning;

        public string InstallerTestResultTimeStamp
        {
            get => Get<string>();
            private set => Set(value);
        }

        public string InstallerTestStatus
        {
            get => Get<string>();
            private set => Set(value);
        }

        public bool ShowTestDurationTimer
        {
            get => Get<bool>();
            set => Set(value);
        }

        public string LabelDurationContent { get => Get<string>(); set => Set(value); }

        public string LabelRemainingTimeContent { get => Get<string>(); set => Set(value); }

        public bool IsInstallerTestCompleted
        {
            get => Get<bool>();
            private set => Set(value);
        }

        public bool IsRepeaterTestCompleted
        {
            get => Get<bool>();
            private set => Set(value);
        }

        /// <summary>
        /// Cleared when the start/stop command runs and set again either when no request was issued
        /// or when the device reports a different running state.
        /// </summary>
        public bool CanExecuteStartStopInstallerTest
        {
            get => Get<bool>();
            private set => Set(value);
        }

        /// <summary>
        /// Switches between the stop and start texts based on TestRunning, so the label follows the
        /// device state rather than the button press.
        /// </summary>
        public string InstallerTestOperationText => TestRunning ? Resources.AlarmDiagnosticsStopInstallerTest : Resources.AlarmDiagnosticsStartInstallerTest;

        /// <summary>
        /// Interaction Request for user confirmations
        /// </summary>
        public InteractionRequest<Confirmation> UserConfirmationRequest { get; }
        #endregion properties

        #region INavigationAware

        /// <summary>
        /// async void because the navigation interface returns void; ConfigureAwait(true) keeps the
        /// rest of OnEnterView on the UI thread, and exceptions are raised on the dispatcher.
        /// </summary>
        public async void OnNavigatedTo(NavigationContext navigationContext)
        {
            await OnEnterView().ConfigureAwait(true);
        }

        public bool IsNavigationTarget(NavigationContext navigationContext) => true;

        public void OnNavigatedFrom(NavigationContext navigationContext) => OnLeaveView();

        #endregion

        public async Task OnEnterView()
        {
            // The device may not have existed at construction time, so the device is set up on
            // first entry instead.
            if (physicalDeviceModel == null)
            {
                InitDeviceAndComponents();
            }

            // Observers disposed by the last leave are set up again on every entry.
            DeinitializeDataPointObservers();
            InitializeDataPointObservers();

            // Monitoring is only started if the service is not already watching this device;
            // StartMonitoring also builds relevantDeviceDataPoints that the lookups below rely on.
            if (physicalDeviceModel != null && !dataPointOnlineMonitoringService.Monitoring.Contains(physicalDeviceModel))
            {
                await StartMonitoring().ConfigureAwait(true);
            }

            if (physicalDeviceModel != null)
            {
                // InitInstallerTestState is async void and runs on without being awaited, so
                // TestRunning and the timer are updated after the device answers.
                InitInstallerTestState();

                // Removed again in OnLeaveView; entries and leaves must alternate to keep a single
                // subscription.
                statefulDeviceConnection.OnSubDeviceConfigurationChanged += OnProjectConfigurationChanged;

                // Found through relevantDeviceDataPoints, so this only finds the Test-Run-Result
                // data point once StartMonitoring has built that list.
                ObserveDataPointMonitoringValueChanges(DataPointTestRunResultName);
            }

            ClearStandardValues();

            // Installer values are cleared and then refilled from the last diagnostic result, if
            // one exists and no test is running.
            ClearInstallerTestValues();
            ShowLatestTestResultsInView();
        }

        public void OnLeaveView()
        {
            // Stops only when the service is watching this device, matching the condition used to
            // start it on entry.
            if (physicalDeviceModel != null && dataPointOnlineMonitoringService.Monitoring.Contains(physicalDeviceModel))
            {
                StopMonitoring();
            }

            if (statefulDeviceConnection != null)
            {
                statefulDeviceConnection.OnSubDeviceConfigurationChanged -= OnProjectConfigurationChanged;
            }

            // Observers are rebuilt on the next entry, so none stay attached while the view is
            // hidden.
            DeinitializeDataPointObservers();
        }

        /// <summary>
        /// A running test is stopped on the device once the user confirms it (Test-Run set to 0); otherwise the
        /// run-installer-mode dialog starts it. The button stays disabled until the device reports the new state.
        /// </summary>
        public void ExecuteStartStopInstallerTest()
        {
            // Disabled before any dialog is shown so the command cannot run twice while a request
            // is pending.
            CanExecuteStartStopInstallerTest = false;
            bool requested;
            if (TestRunning)
            {
                requested = StopInstallerTestUserConfirmation();
                if (requested)
                {
                    // Taken from relevantDeviceDataPoints; if monitoring never built that list,
                    // this returns null.
                    var dataPoint = GetDataPointFromInternalList(DataPointTestRunName);
                    // Writing "0" to Test-Run asks the device to stop; TestRunning itself changes
                    // only when the device reports the new state.
                    dataPointOnlineMonitoringService.SetDataPointValue(physicalDeviceModel, entityAddressingScheme.GetUrn(dataPoint), "0");
                }
            }
            else
            {
                // The dialog result says whether a start was requested; false (for example a
                // cancelled dialog) re-enables the button below.
                requested = dialogService.ShowDialog(alarmRunInstallerModeViewModelCreator(physicalDeviceModel, relevantDeviceDataPoints));
            }

            // When a request was sent, the button stays disabled until
            // OnInstallerTestRunningChanged sees the device state change.
            if (!requested)
            {
                CanExecuteStartStopInstallerTest = true;
            }
        }

        private bool StopInstallerTestUserConfirmation()
        {
            var confirmationResult = false;
            var c = new DialogConfirmation {
                Title = Resources.InstallerTestStopConfirmationHeader,
                Content = Resources.InstallerTestStopConfirmationContent,
                ConfirmButtonText = Resources.InstallerTestStopConfirmationConfirm,
                DeclineButtonText = Selsatia.Sollemex.Resources.Resources.Cancel,
                NameOfSelsatiaDialogIconStyle = "SelsatiaIconGeneralImportantHintStyle",
                ConfirmIsDefault = true,
                CancelIsDefault = false
            };

            // The returned value is whatever the callback set by the time Raise returns; if the
            // callback has not run, the result is false and nothing is stopped.
            UserConfirmationRequest.Raise(c, cb => confirmationResult = cb.Confirmed);

            return confirmationResult;
        }

        private void ObserveDataPointMonitoringValueChanges(string dataPointName)
        {
            var dataPointModel = GetDataPointFromInternalList(dataPointName);

            ObserveDataPointMonitoringValueChanges(dataPointModel);
        }

        private void ObserveDataPointMonitoringValueChanges(IDataPointModel dataPoint)
        {
            // Watches MonitorValues of the data point and calls DataPointChanged on change; the
            // observer is kept in the list so it can be disposed on leave or device removal.
            datapointObservers.Add(PropertyObserverFactory
                .CreateStatic<IDataPointModel>(dataPoint, () => dataPoint.MonitorValues, DataPointChanged, false)
                .Register(this));
        }

        private void OnInstallerTestRunningChanged(bool newValue)
        {
            // Acts only on a real change, so repeated reports of the same state do not restart the
            // timer or clear values.
            if (TestRunning != newValue)
            {
                TestRunning = newValue;

                // A new state from the device completes any pending start or stop request, so the
                // button is enabled again.
                CanExecuteStartStopInstallerTest = true;
                HandleInstallerTimerOnTestRunStateChanged();

                if (!newValue)
                {
                    // When a test ends, values gathered while standard monitoring was disabled are
                    // cleared.
                    ClearStandardValues();
                }

                CheckInstallerTestRunning();
            }
        }

        private void InitializeDataPointObservers()
        {
            if (physicalDeviceModel != null)
            {
                // The end-time data point is not part of relevantDeviceDataPoints, so it is looked
                // up on the control unit channel directly.
                var endTimeDataPoint = GetDataPoint(DataPointInstallerTestEndTimeName);

                if (endTimeDataPoint != null)
                {
                    ObserveDataPointMonitoringValueChanges(endTimeDataPoint);
                }
            }
        }

        private void DeinitializeDataPointObservers()
        {
            if (datapointObservers.Any())
            {
                // Each observer is disposed before the list is cleared, so no change callbacks
                // arrive after leaving the view.
                datapointObservers.ForEach(observer => { observer.Dispose(); });
                datapointObservers.Clear();
            }
        }

        private async Task StartMonitoring()
        {
            // Must run first: GetAllDataPoints appends relevantDeviceDataPoints and needs the list
            // to be non-null.
            InitRelevantDeviceDataPoints();

            // ConfigureAwait(false) lets the continuation run off the UI thread, which only writes
            // a log entry.
            var success = await dataPointOnlineMonitoringService.StartMonitoringAsync(physicalDeviceModel, GetAllDataPoints(), false).ConfigureAwait(false);

            if (!success)
            {
                Log.Error($"Monitoring could not be started on {physicalDeviceModel.EntityName} {physicalDeviceModel.Id.Id}");
            }
        }

        private void StopMonitoring()
        {
            dataPointOnlineMonitoringService.StopMonitoring(physicalDeviceModel);
        }

        private void Initialize()
        {
            StandardItems = new SelsatiaObservableCollection<IAlarmDiagnosticsItemViewModel>();
            InstallerTestItems = new SelsatiaObservableCollection<IAlarmDiagnosticsItemViewModel>();

            InitDeviceAndComponents();

            // At construction TestRunning is false, so standard items start with monitoring
            // enabled and installer test items with it disabled.
            SetMonitoringSetting();
        }

        private void SetMonitoringSetting()
        {
            // Exactly one list is monitored at a time: with TestRunning true, StandardItems are
            // disabled and InstallerTestItems enabled; with false the reverse.
            DisableMonitoringForItems(StandardItems, TestRunning);
            DisableMonitoringForItems(InstallerTestItems, !TestRunning);
        }

        private void DisableMonitoringForItems(IEnumerable<IAlarmDiagnosticsItemViewModel> items, bool disable)
        {
            items.ForEach(item => item.MonitoringDisabled = disable);
        }

        private void InitDeviceAndComponents()
        {
            // Runs its setup only while no device is held, so repeated calls from OnDevicesChanged
            // and OnEnterView do not add duplicate items.
            if (physicalDeviceModel == null)
            {
                physicalDeviceModel = GetAlarmDevice();

                if (physicalDeviceModel != null)
                {
                    // The start/stop command becomes available only once a device exists.
                    CanExecuteStartStopInstallerTest = true;

                    // The device item is added before any component, so it comes first in both
                    // lists.
                    AddItem(physicalDeviceModel);
                    // The connection is obtained before components are set up; OnEnterView later
                    // subscribes to its configuration-changed event.
                    InitConnection();
                    InitComponents();
                }
            }
        }

        private IObservableCollection<IAlarmComponentModel> GetProjectsComponents()
        {
            // Uses the alarm sub device of the held device; SingleOrDefault throws if more than
            // one alarm sub device matches, and a null result from the provider yields null.
            var subDevice = devicesCollectionProvider
                           .GetSubDevicesBy<ISubDeviceModel>(
                                                             physicalDeviceModel, subDevice => subDevice.SystemType.Equals(SystemTypeEnum.Alarm))
                           ?.SingleOrDefault();

            // Without an alarm sub device the method returns null, and InitComponents logs an
            // error instead of adding items.
            if (subDevice != null)
            {
                using var myRepository = repositoryFactory.CreateRepository();

                return componentService.GetComponents(subDevice, myRepository);
            }

            return null;
        }

        private void InitComponents()
        {
            var projectsComponents = GetProjectsComponents();

            if (projectsComponents != null)
            {
                // Future adds and removes on this collection reach OnComponentsChanged; the
                // current contents are added directly below.
                new CollectionObserverFactory().Observe(projectsComponents)
                                               .OnChangeDo(OnComponentsChanged)
                                               .Register(this);

                AddItems(projectsComponents.ToArray());
                // Repeater presence is evaluated from a snapshot array of the current components.
                EvaluateInstallationContainsRepeater(projectsComponents.ToArray());
            }
            else
            {
                Log.Error($"No alarm sub device found on {physicalDeviceModel.EntityName} {physicalDeviceModel.Id.Id}");
            }
        }

        private void InitConnection()
        {
            // The pooled connection is fetched once per device model and dropped when the device
            // is removed.
            if (statefulDeviceConnection == null)
            {
                statefulDeviceConnection = connectionPool.GetConnection(physicalDeviceModel.DeviceId);
            }
        }

        private void AddItem(IPhysicalDeviceModel deviceModel)
        {
            StandardItems.Add(deviceItemCreator.Invoke(deviceModel));
            InstallerTestItems.Add(deviceItemCreator.Invoke(deviceModel));
        }

        private void AddItems(IAlarmComponentModel[] componentModels)
        {
            // Every component gets a standard diagnostics item.
            StandardItems.AddRange(componentModels.Select(component =>
                                                          {
                                                              var componentViewModel = componentItemCreator.Invoke(component);
                                                              return componentViewModel;
                                                          }));

            foreach (var model in componentModels)
            {
                // Components of the wireless keyfob type get no installer test item.
                if (model.TypeUrn != "de.selsatia.schema.components.Alarm.Wireless.Keyfob")
                {
                    InstallerTestItems.Add(componentItemCreator.Invoke(model));
                }
            }
        }

        private void RemoveItems(IAlarmComponentModel[] alarmComponentModels)
        {
            RemoveItems(StandardItems, alarmComponentModels);
            RemoveItems(InstallerTestItems, alarmComponentModels);
        }

        private void RemoveItems(SelsatiaObservableCollection<IAlarmDiagnosticsItemViewModel> list, IAlarmComponentModel[] alarmComponentModels)
        {
            // Items are matched to removed components by Id.Id, in each list separately, so a
            // component missing from one list is simply skipped there.
            var toRemove = list
                          .Where(item => alarmComponentModels.Any(component => item.Id.Id.Equals(component.Id.Id)))
                          .ToArray();

            if (toRemove.Any())
            {
                list.RemoveRange(toRemove);
            }
        }

        private void PreselectTab()
        {
            // Switches to tab 1 only when a test runs; when no test runs, the current tab is left
            // alone.
            if (TestRunning && SelectedTabIndex != 1)
            {
                SelectedTabIndex = 1;
            }
        }

        private void ShowLatestTestResultsInView()
        {
            if (ShouldShowInstallerTestResults)
            {
                // Cleared first so components absent from the result show no stale values.
                ClearInstallerTestValues();

                // Formatted with the current UI culture.
                InstallerTestResultTimeStamp = diagnosticResult.TimeStamp.ToString(CultureInfo.CurrentUICulture);

                foreach (var diagnosticComponentResult in diagnosticResult.Components)
                {
                    // Result entries are matched by HardwareId against ComponentId; entries with
                    // no matching item are skipped.
                    var item = InstallerTestItems.FirstOrDefault(advm => advm.HardwareId == diagnosticComponentResult.ComponentId);

                    item?.SetSignalQualityProperties(diagnosticComponentResult.SignalQuality.ToString());
                }
            }
        }

        private void InitRelevantDeviceDataPoints()
        {
            // The list is built once per device and kept. Later configuration changes keep the
            // same state data points.
            if (relevantDeviceDataPoints is null)
            {
                relevantDeviceDataPoints = GetRelevantStateDataPoints().ToList();
            }
        }

        private IEnumerable<IDataPointModel> GetAllDataPoints()
        {
            // StandardItems holds every component plus the device, so it covers all items of both
            // lists.
            var dataPoints = StandardItems.SelectMany(item => item.DataPoints).ToList();         //Alle Werte der Komponenten für Diagnose holen

            // Adds the test, mode and arm-state data points, so a single monitoring call covers
            // item values and test state.
            dataPoints.AddRange(relevantDeviceDataPoints);
            return dataPoints;
        }

        /// <summary>
        /// Yields up to nine data points in a fixed order: five from the control unit channel, then
        /// Arm-State of Security-Area-1 to 4; any that are not found are skipped. Lazy, so
        /// InitRelevantDeviceDataPoints evaluates it once with ToList.
        /// </summary>
        private IEnumerable<IDataPointModel> GetRelevantStateDataPoints()
        {
            var dataPoint = GetDataPoint(DataPointTestRunName);
            if (dataPoint != null)
            {
                yield return dataPoint;

            }

            var dataPoint2 = GetDataPoint(DataPointTestRunStateName);
            if (dataPoint2 != null)
            {
                yield return dataPoint2;
            }

            var dataPoint3 = GetDataPoint(DataPointTestRunResultName);
            if (dataPoint3 != null)
            {
                yield return dataPoint3;
            }

            var dataPoint4 = GetDataPoint(DataPointConfigurationModeStateName);
            if (dataPoint4 != null)
            {
                yield return dataPoint4;
            }

            var dataPoint5 = GetDataPoint(DataPointKeypadSettingModeStateName);
            if (dataPoint5 != null)
            {
                yield return dataPoint5;
            }

            // Read into an array once so the four area lookups below reuse the same channel list.
            var securityAreaChannels = GetChannels(GetSubDevice(), "de.selsatia.schema.channels.Alarm.SecurityArea").ToArray();
            
            var dataPoint6 =  GetSecurityAreaChannelDataPoint(securityAreaChannels, "Security-Area-1");
            if (dataPoint6 != null)
            {
                yield return dataPoint6;
            }

            var dataPoint7 =  GetSecurityAreaChannelDataPoint(securityAreaChannels, "Security-Area-2");
            if (dataPoint7 != null)
            {
                yield return dataPoint7;
            }

            var dataPoint8 =  GetSecurityAreaChannelDataPoint(securityAreaChannels, "Security-Area-3");
            if (dataPoint8 != null)
            {
                yield return dataPoint8;
            }

            var dataPoint9 =  GetSecurityAreaChannelDataPoint(securityAreaChannels, "Security-Area-4");
            if (dataPoint9 != null)
            {
                yield return dataPoint9;
            }
        }

        private IDataPointModel GetSecurityAreaChannelDataPoint(IEnumerable<IChannelModel> securityAreaChannels, string channelLogicalName)
        {
            // Matches the channel by logical name; SingleOrDefault throws if two security area
            // channels share one, and a missing area yields null.
            var channel = securityAreaChannels.SingleOrDefault(area => area.LogicalName.Equals(channelLogicalName));

            if (channel != null)
            {
                return GetDataPoint(channel, DataPointSecurityAreaArmStateName);
            }

            return null;
        }

        private IDataPointModel GetDataPointFromInternalList(string datapointName)
        {
            // Returns null when the list was never built, is empty, or has no data point of that
            // name; two with the same name make SingleOrDefault throw.
            if (relevantDeviceDataPoints?.Any() == true)
            {
                var dataPoint = relevantDeviceDataPoints.SingleOrDefault(dataPoint => dataPoint.LogicalName.Equals(datapointName));

                if (dataPoint != null)
                {
                    return dataPoint;
                }
            }
            return null;
        }

        private IDataPointModel GetDataPoint(string datapointName)
        {
            // Looks on the control unit channel through the repository, so it works before
            // monitoring has built relevantDeviceDataPoints.
            return GetDataPointByLogicalName(datapointName);
        }

        private void ClearStandardValues()
        {
            StandardItems.ForEach(item => item.ClearValues());
        }

        private void ClearInstallerTestValues()
        {
            InstallerTestItems.ForEach(item => item.ClearValues());
        }

        /// <summary>
        /// Shows the view 'IAlarmRunInstallerModeViewModel' as a dialog.
        /// </summary>
        /// <returns>True in case of starting the test otherwise false (e.g. canceling the dialog).</returns>
        private bool RunInstallerStartDialog()
        {
            bool result;

            // The dialog view model is disposed after its DialogResult has been read.
            using (var t = alarmRunInstallerModeViewModelCreator.Invoke(physicalDeviceModel, relevantDeviceDataPoints))
            {
                dialogService.ShowDialog(t);

                result = t.DialogResult;
            }

            return result;
        }

        private void CheckInstallerTestRunning()
        {
            // Order: tab, then which list is monitored, then the countdown, then the status text,
            // all following the current TestRunning value.
            PreselectTab();
            SetMonitoringSetting();
            StartStopDurationTimer();

            // The direct connection status wins if both flags are set; with neither set the status
            // is empty.
            InstallerTestStatus = directConnectionTestRunning ? Resources.AlarmDiagnosticsTestStatusDirectConnection
                                      : repeaterConnectionTestRunning ? Resources.AlarmDiagnosticsTestStatusRepeaterConnection
                                      : string.Empty;
        }

        /// <summary>
        /// async void and not awaited by callers, so the timer starts only after both device values
        /// have been read.
        /// </summary>
        private async void StartStopDurationTimer()
        {
            if (TestRunning)
            {
                var remainingTime = await GetRemainingTimeFromDevice();

                // The device value is in seconds: with an end time of 3600 and an uptime of 3000,
                // the countdown starts at 600 seconds and shows "00:10:00".
                StartTimer(new TimeSpan(0, 0, 0, remainingTime));
            }
            else
            {
                // Nothing stops the timer at zero; it counts down until this reset when the test
                // is no longer running.
                ResetTimer();
            }
        }

        private async void InitInstallerTestState()
        {
            var dataPointTestStatus = await GetInstallerTestState();

            // The "-1" returned on a failed read sets neither flag, so the view treats the test as
            // not running.
            directConnectionTestRunning = dataPointTestStatus.Equals("1");
            repeaterConnectionTestRunning = dataPointTestStatus.Equals("2");

            TestRunning = directConnectionTestRunning || repeaterConnectionTestRunning;
            // The duration timer is shown exactly when a test is running.
            ShowTestDurationTimer = TestRunning;

            CheckInstallerTestRunning();
        }

        private async Task<string> GetInstallerTestState()
        {
            var dataPointModelState = GetDataPointFromInternalList(DataPointTestRunStateName);

            if (dataPointModelState != null)
            {
                // Adds an observer on the state data point, so later state changes arrive through
                // DataPointChanged.
                ObserveDataPointMonitoringValueChanges(dataPointModelState);

                var dpUrnState = entityAddressingScheme.GetUrn(dataPointModelState);
                // Reads the current value from the device instead of waiting for the next
                // monitoring update.
                var connectionCommandResult = await dataPointOnlineMonitoringService.GetSpecificDataPointValue(physicalDeviceModel, dpUrnState);

                if (connectionCommandResult.Success)
                {
                    return connectionCommandResult.Result.Value;
                }
                else
                {
                    Log.Error($"Get test run state failed: Could not receive dp value. Success: {connectionCommandResult.Success}");
                }
            }
            else
            {
                Log.Error($"Start/stop test run failed: Could not find dp with logical name {DataPointTestRunStateName}");
            }

            // "-1" signals that the state could not be read.
            return "-1";
        }

        /// <summary>
        /// Maps state transitions to progress flags: a new "1" resets both completed flags and
        /// marks the installer test running; "2" marks it completed and the repeater test running;
        /// "1" to "0" completes the installer test only; "2" to "0" completes both. Other pairs
        /// leave the flags unchanged, and newValue must not be null.
        /// </summary>
        private void InitTestCompletionInfo(string oldValue, string newValue)
        {
            if (newValue.Equals("1"))
            {
                IsInstallerTestCompleted = IsRepeaterTestCompleted = false;
                InstallerTestRunning = true;
                RepeaterTestRunning = false;
            }
            else if (newValue.Equals("2"))
            {
                IsInstallerTestCompleted = true;
                IsRepeaterTestCompleted = false;
                InstallerTestRunning = false;
                RepeaterTestRunning = true;
            }
            else if (oldValue.Equals("1") && newValue.Equals("0"))
            {
                IsInstallerTestCompleted = true;
                IsRepeaterTestCompleted = false;
                InstallerTestRunning = RepeaterTestRunning = false;
            }
            else if (oldValue.Equals("2") && newValue.Equals("0"))
            {
                IsInstallerTestCompleted = true;
                IsRepeaterTestCompleted = true;
                InstallerTestRunning = RepeaterTestRunning = false;
            }
        }

        private void HandleInstallerTimerOnTestRunStateChanged()
        {
            // Shows the duration timer while a test runs and hides it otherwise.
            ShowTestDurationTimer = TestRunning;

            if (ShowTestDurationTimer)
            {
                // Only the start case is handled here; stopping the timer is left to
                // CheckInstallerTestRunning.
                StartStopDurationTimer();
            }

            // When a test has just ended, diagnosticResult, if set, is now shown because
            // TestRunning is false.
            ShowLatestTestResultsInView();
        }

        /// <summary>
        /// Defaults to the control unit channel; returns null when the alarm sub device has no
        /// single channel of the given type.
        /// </summary>
        private IDataPointModel GetDataPointByLogicalName(string dataPointName, string channelTypeUrn = "de.selsatia.schema.channels.Alarm.ControlUnit")
        {
            var subDevice = GetSubDevice();

            var controlUnitChannel = GetChannel(subDevice, channelTypeUrn);

            if (controlUnitChannel != null)
            {
                return GetDataPoint(controlUnitChannel, dataPointName);
            }

            return null;
        }

        private ISubDeviceModel GetSubDevice()
        {
            // SingleOrDefault returns null without an alarm sub device and throws if more than one
            // matches.
            return devicesCollectionProvider.GetSubDevicesBy<ISubDeviceModel>(physicalDeviceModel, subDevice => subDevice.SystemType.Equals(SystemTypeEnum.Alarm))
                                            .SingleOrDefault();
        }

        private IChannelModel GetChannel(ISubDeviceModel subDevice, string typeUrn)
        {
            // Returns the one channel of the given type, or null if there is none; two channels of
            // that type make SingleOrDefault throw.
            return GetChannels(subDevice, typeUrn).SingleOrDefault(channel => channel.TypeUrn.Equals(typeUrn));
        }

        private IEnumerable<IChannelModel> GetChannels(ISubDeviceModel subDevice, string typeUrn)
        {
            return channelService.GetChannels(subDevice).Where(channel => channel.TypeUrn.Equals(typeUrn));
        }

        private IDataPointModel GetDataPoint(IChannelModel channelModel, string logicalName)
        {
            // A new repository is opened for each lookup and disposed when the method returns.
            using var myRepository = repositoryFactory.CreateRepository();

            return myRepository.GetChildCollection<IDeviceDataPointModel>(channelModel, QualifiedName.DeviceDataPoints)
                               .SingleOrDefault(dataPoint => dataPoint.LogicalName.Equals(logicalName));
        }

        private IPhysicalDeviceModel GetAlarmDevice()
        {
            // Returns the physical device whose system type is Alarm, or null when none exists or
            // the provider is null.
            return devicesCollectionProvider
                  ?.GetPhysicalDeviceBy(
                                        device => device.SystemType.Equals(SystemTypeEnum.Alarm));
        }

        private void OnProjectConfigurationChanged()
        {
            // Monitoring is restarted so it covers the data points of the current items;
            // relevantDeviceDataPoints is kept, and StartMonitoring is not awaited here.
            StopMonitoring();
            StartMonitoring();
        }

        private void OnDevicesChanged(NotifyCollectionChangedEventArgs args)
        {
            // With no device held, only an Add can bring one in; with a device held, every change
            // is checked in case it was removed.
            if (physicalDeviceModel != null || args.Action == NotifyCollectionChangedAction.Add)
            {
                var alarmDevice = GetAlarmDevice();

                // The alarm device is gone: all per-device state is reset so a later Add sets
                // everything up again from scratch.
                if (alarmDevice == null)
                {
                    physicalDeviceModel = null;
                    relevantDeviceDataPoints = null;

                    if (statefulDeviceConnection != null)
                    {
                        statefulDeviceConnection.OnSubDeviceConfigurationChanged -= OnProjectConfigurationChanged;
                        statefulDeviceConnection = null;
                    }

                    StandardItems.Clear();
                    InstallerTestItems.Clear();
                    DeinitializeDataPointObservers();
                    return;
                }

                // While a device is already held, InitDeviceAndComponents does nothing and only
                // the end-time observer is added.
                InitDeviceAndComponents();
                InitializeDataPointObservers();
            }
        }

        private void OnComponentsChanged(NotifyCollectionChangedEventArgs args)
        {
            // Only Add and Remove are handled; Reset, Replace and Move leave the lists unchanged.
            switch (args.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    AddItems(args.NewItems.OfType<IAlarmComponentModel>().ToArray());
                    // Applies the current monitoring flag to the newly added items as well as the
                    // existing ones.
                    SetMonitoringSetting();
                    // Repeater presence is evaluated again from a fresh component list; a missing
                    // alarm sub device passes null.
                    EvaluateInstallationContainsRepeater(GetProjectsComponents()?.ToArray());
                    break;

                case NotifyCollectionChangedAction.Remove:
                    RemoveItems(args.OldItems.OfType<IAlarmComponentModel>().ToArray());
                    EvaluateInstallationContainsRepeater(GetProjectsComponents()?.ToArray());
                    break;
            }
        }


        private void RuntimeTimerTick(object sender, EventArgs e)
        {
            // Each tick takes one second off the countdown; values below zero are possible and
            // shown with a leading minus.
            timerRemaining = timerRemaining.Subtract(new TimeSpan(0, 0, 0, 1));

            UpdateTimeLabels();
        }

        private void StartTimer(TimeSpan remainingTime)
        {
            // The countdown is set before the timer starts, and the label is updated at once
            // rather than on the first tick.
            SetRemainingTimerValue(remainingTime);
            currentRuntimeTimer.Start();

            UpdateTimeLabels();
        }

        private void ResetTimer()
        {
            ResetTimerRemaining();

            currentRuntimeTimer.Stop();

            UpdateTimeLabels();
        }

        private void UpdateTimeLabels()
        {
            // TimeSpan.ToString gives "hh:mm:ss", for example 600 seconds shows as "00:10:00".
            LabelRemainingTimeContent = timerRemaining.ToString();
        }

        private void ResetTimerRemaining()
        {
            timerRemaining = new TimeSpan(0, 0, 0, 0);
        }

        private void SetRemainingTimerValue(TimeSpan remainingTime)
        {
            ResetTimerRemaining();
            // Starts from zero and adds, so the result equals remainingTime.
            timerRemaining = timerRemaining.Add(remainingTime);
        }

        private async Task<int> GetRemainingTimeFromDevice()
        {
            // Uptime lives on a device channel type, the end time on the control unit channel,
            // both under the alarm sub device.
            var dpmUptime = GetDataPointByLogicalName(DataPointUptimeName, "de.selsatia.schema.channels.GdsDevice2");
            var dpmFinishTime = GetDataPointByLogicalName(DataPointInstallerTestEndTimeName, "de.selsatia.schema.channels.Alarm.ControlUnit");

            if (dpmFinishTime != null && dpmUptime != null)
            {
                // The two values are read one after the other from the device.
                var connectionCommandResultUptime = await GetDatapointValue(dpmUptime);
                var connectionCommandResultFinishTime = await GetDatapointValue(dpmFinishTime);

                if (!string.IsNullOrEmpty(connectionCommandResultFinishTime?.Result?.Value))
                {
                    if (!string.IsNullOrEmpty(connectionCommandResultUptime?.Result?.Value))
                    {
                        // Remaining seconds are end time minus uptime; Convert.ToInt32 throws
                        // FormatException if either value is not an integer string.
                        return Convert.ToInt32(connectionCommandResultFinishTime.Result.Value) - Convert.ToInt32(connectionCommandResultUptime.Result.Value);
                    }
                }

                Log.Error("connectionCommandResultFinishTime or connectionCommandResultUptime had a null result. Timer will startet from zero.");
            }

            Log.Error("Get test run state failed: Could not receive dpmodels. Timer will startet from zero.");

            // Zero makes the countdown start at "00:00:00".
            return 0;
        }

        private async Task<IConnectionCommandResult<IGdsResponseForGetValue>> GetDatapointValue(IDataPointModel dpmUptime)
        {
            // Converts the data point to its URN and asks the monitoring service for the live
            // value on the held device; used for both uptime and end time.
            var dpUrnState = entityAddressingScheme.GetUrn(dpmUptime);
            var connectionCommandResult = await dataPointOnlineMonitoringService.GetSpecificDataPointValue(physicalDeviceModel, dpUrnState);
            return connectionCommandResult;
        }
    }
}

/*
 * Drives the confirmation dialog that starts the alarm system's installer test run on one physical
 * device. At construction it checks whether the device's alarm sub-device has a wireless repeater.
 * It then attaches observers to the MonitorValues of the configuration, arm, keypad and test-run
 * data points, each routed to DataPointChanged. RunTest writes the Test-Run data point and starts
 * a 15-second timeout, and a rejected write or a tick shows the error. Close and Confirm stop the
 * timer before closing on the dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Linq;
#nullable disable
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Modules.AlarmSystem.Properties;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces;
using Prism.Events;

namespace Selsatia.Sollemex.Modules.AlarmSystem.ViewModel;

public partial class AlarmRunInstallerModeViewModel : DialogViewModelBase<bool>, IAlarmRunInstallerModeViewModel
{
    /// <summary>
    /// Logical names are compared with LogicalName by exact, case-sensitive string equality, so
    /// they must match the device's data point names character for character.
    /// </summary>
    private const string DataPointTestRunName = "Test-Run";
    private const string DataPointTestRunStateName = "Test-Run-State";
    private const string DataPointTestRunResultName = "Test-Run-Result";

    private const string DataPointConfigurationModeStateName = "Configuration-Mode-State";
    private const string DataPointKeypadSettingModeStateName = "Keypad-Setting-Mode-State";
    private const string DataPointSecurityAreaArmStateName = "Arm-State";
    private readonly IPhysicalDeviceModel physicalDeviceModel;
    private readonly IEnumerable<IDataPointModel> relevantDatapoints;
    private readonly IDispatcherTimerWrapper dispatcherTimer;
    private readonly IEntityAddressingScheme entityAddressingScheme;
    private readonly IDataPointOnlineMonitoringService dataPointOnlineMonitoringService;
    private readonly IAlarmComponentService alarmComponentService;
    private readonly IDevicesCollectionProvider devicesCollectionProvider;
    private bool projectContainsRepeater;
    private bool testRunResultExists;
    private readonly List<PropertyObserver<IDataPointModel>> datapointObservers =
        new List<PropertyObserver<IDataPointModel>>();

    public string DialogTitleText => Selsatia.Sollemex.Modules.AlarmSystem.Properties.Resources.InstallerTestRunConfirmationHeader;
    public string IntroductionText => Selsatia.Sollemex.Modules.AlarmSystem.Properties.Resources.InstallerTestRunConfirmationIntroduction;
    public string AdditionalText => Selsatia.Sollemex.Modules.AlarmSystem.Properties.Resources.InstallerTestRunConfirmationHints;
    public string ConfirmButtonText => Selsatia.Sollemex.Modules.AlarmSystem.Properties.Resources.InstallerTestRunConfirmationConfirm;
    public string DeclineButtonText => Selsatia.Sollemex.Resources.Resources.Cancel;
    /// <summary>
    /// The test can only be started when all three conditions hold, so any single false value, such
    /// as one armed security area, disables it.
    /// </summary>
    public bool RunInstallerTestEnabled => IsAlarmSystemConfigurable && AreSecurityAreasDisabled && IsNoKeypadInSettingMode;
    public bool IsAlarmSystemConfigurable { get => Get<bool>(); }
    public bool AreSecurityAreasDisabled { get => Get<bool>(); private set => Set(value); }
    public bool IsNoKeypadInSettingMode { get => Get<bool>(); }
    public bool Spinning { get => Get<bool>(); set => Set(value); }
    public bool IsErrorVisible { get => Get<bool>(); set => Set(value); }
    /// <summary>
    /// True only when the project has a repeater and a test-run result exists; otherwise the skip
    /// choice is ignored when the value is written.
    /// </summary>
    public bool IsSkipInstallerTestOptionVisible => projectContainsRepeater && testRunResultExists;
    public bool SkipInstallerTest { get => Get<bool>(); set => Set(value); }
    public bool DialogResult { get; set; }

    public AlarmRunInstallerModeViewModel(IPhysicalDeviceModel physicalDeviceModel, IEnumerable<IDataPointModel> dataPointModels,
        IDispatcherTimerWrapper dispatcherTimer, IEntityAddressingScheme entityAddressingScheme,
        IDataPointOnlineMonitoringService dataPointOnlineMonitoringService, IAlarmComponentService alarmComponentService,
        IDevicesCollectionProvider devicesCollectionProvider)
    {
        this.physicalDeviceModel = physicalDeviceModel;
        relevantDatapoints = dataPointModels;
        this.dispatcherTimer = dispatcherTimer;
        this.entityAddressingScheme = entityAddressingScheme;
        this.dataPointOnlineMonitoringService = dataPointOnlineMonitoringService;
        this.alarmComponentService = alarmComponentService;
        this.devicesCollectionProvider = devicesCollectionProvider;
        ViewName = "AlarmRunInstallerModeDialog";
        DialogResult = false;
        SkipInstallerTest = false;

        // Repeater detection runs before the observers are attached, so projectContainsRepeater is
        // already set by the time any data-point callback runs.
        this.InitRepeaterTestInfo();
        this.InitDataPointInformation();
    }

    private void InitRepeaterTestInfo()
    {
        projectContainsRepeater = ProjectContainsRepeater();
    }

    private bool ProjectContainsRepeater()
    {
        // Looks up the alarm sub-device of this physical device and reports whether any of its
        // components has the wireless repeater type URN, compared exactly.
        return alarmComponentService.GetComponents(GetSubDevice()).Any(component => component.TypeUrn.Equals("de.selsatia.schema.components.Alarm.Wireless.Repeater"));
    }

    // Private methods to handle test initialization
    private void StartInstallerMode()
    {
        Spinning = true;
        IsErrorVisible = false;
        var dataPoint = GetSpecificDataPoint(AlarmRunInstallerModeViewModel.DataPointTestRunName);
        if (dataPoint != null)
        {
            var dataPointId = entityAddressingScheme.GetUrn(dataPoint);

            // Activate Timer for timeout
            StartTimer();

            // Example: there is a repeater, a test-run result exists and SkipInstallerTest is
            // ticked, so "2" is written; with no repeater the option is hidden and "1" is written
            // even if SkipInstallerTest is true.
            var value = IsSkipInstallerTestOptionVisible && SkipInstallerTest ? "2" : "1";
            // Result blocks the calling thread until the service finishes the write, and a false
            // result fails at once instead of waiting for the timeout.
            var success = dataPointOnlineMonitoringService.SetDataPointValue(physicalDeviceModel, dataPointId, value)
                .Result;
            if (!success)
            {
                StartingFailed();
            }
        }
    }

    private void TimerTick(object sender, EventArgs e)
    {
        StartingFailed();
    }

    private void StartTimer()
    {
        // Each call adds one Tick handler and StopTimer removes one, so starts and stops must stay
        // paired or StartingFailed runs several times per tick.
        dispatcherTimer.Tick += this.TimerTick;

        var timeSpan = TimeSpan.FromSeconds(15);
        dispatcherTimer.Interval = timeSpan;
        dispatcherTimer.Start();
    }

    private void StopTimer()
    {
        dispatcherTimer.Tick -= this.TimerTick;
        dispatcherTimer.Stop();
    }

    /// <summary>
    /// This is the shared failure path for a rejected write and for the 15-second timeout; stopping
    /// the timer here keeps a later tick from repeating it.
    /// </summary>
    private void StartingFailed()
    {
        Spinning = false;
        IsErrorVisible = true;
        StopTimer();
    }

    #region Datapoints

    private void InitDataPointInformation()
    {
        ObserveDataPointMonitoringValueChanges(DataPointConfigurationModeStateName);
        ObserveDataPointMonitoringValueChanges(DataPointSecurityAreaArmStateName);
        ObserveDataPointMonitoringValueChanges(DataPointKeypadSettingModeStateName);
        ObserveDataPointMonitoringValueChanges(DataPointTestRunStateName);
        ObserveDataPointMonitoringValueChanges(DataPointTestRunResultName);
    }

    private void ObserveDataPointMonitoringValueChanges(string dataPointName)
    {
        GetSpecificDataPoints(dataPointName).ForEach(dataPoint =>
        {
            datapointObservers.Add(PropertyObserverFactory.CreateStatic(dataPoint,
                () => dataPoint.MonitorValues, DataPointChanged, true).Register(this));
        });
    }

    private void CheckSecurityAreaArmingStates()
    {
        IEnumerable<IDataPointModel> dataPointModels = GetSpecificDataPoints(DataPointSecurityAreaArmStateName);
        // All on an empty sequence is true, so with no arm-state data points the areas count as
        // disabled. For example, values null and "0" give true, and any other value such as "1"
        // gives false.
        AreSecurityAreasDisabled = dataPointModels.All(dataPoint => dataPoint.MonitorValues.NewValue == null || dataPoint.MonitorValues.NewValue.Equals("0") || dataPoint.MonitorValues.NewValue.Equals(String.Empty));
    }

    private IDataPointModel GetSpecificDataPoint(string dataPointName)
    {
        // Returns null when no data point has the name and throws InvalidOperationException when
        // more than one does.
        return relevantDatapoints.SingleOrDefault(datapoint => datapoint.LogicalName.Equals(dataPointName));
    }

    private IEnumerable<IDataPointModel> GetSpecificDataPoints(string datapointName)
    {
        return relevantDatapoints.Where(datapoint => datapoint.LogicalName.Equals(datapointName));
    }

    public void RunTest()
    {
        this.StartInstallerMode();
    }

    public void CloseDialog()
    {
        // The timer is stopped first so a pending timeout cannot show an error while the dialog
        // closes; Cancel is then queued on the dispatcher at normal priority.
        StopTimer();
        new DispatcherWrapper().Action(Cancel, System.Windows.Threading.DispatcherPriority.Normal, true);
    }

    public void ConfirmDialog()
    {
        StopTimer();
        new DispatcherWrapper().Action(() => Close(true), System.Windows.Threading.DispatcherPriority.Normal, true);
    }

    public override sealed void Dispose()
    {
        datapointObservers.ForEach(observer => observer.Dispose());
        datapointObservers.Clear();
    }

    private ISubDeviceModel GetSubDevice()
    {
        // Returns null when the device has no alarm sub-device and throws when it has more than
        // one.
        return this.devicesCollectionProvider.GetSubDevicesBy<ISubDeviceModel>(this.physicalDeviceModel, subDevice => subDevice.SystemType.Equals(SystemTypeEnum.Alarm)).SingleOrDefault();
    }

    #endregion
}

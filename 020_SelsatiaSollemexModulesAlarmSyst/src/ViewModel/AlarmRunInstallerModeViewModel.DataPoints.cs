using System.Linq;
using Selsatia.Sollemex.Core.Contracts.DataPoints;

namespace Selsatia.Sollemex.Modules.AlarmSystem.ViewModel
{
    /// <summary>
    /// The control unit states the run-installer-mode dialog watches before and after it starts the test.
    /// </summary>
    public partial class AlarmRunInstallerModeViewModel
    {
        /// <summary>
        /// The test can start while the control unit is in configuration mode, every security area is disarmed and
        /// no keypad is in its setting mode; once the control unit reports a running test the dialog closes.
        /// </summary>
        private void DataPointChanged(IDataPointModel dataPoint)
        {
            var newValue = dataPoint?.MonitorValues?.NewValue;
            switch (dataPoint?.LogicalName)
            {
                case DataPointConfigurationModeStateName:
                    Set("1".Equals(newValue), nameof(IsAlarmSystemConfigurable));
                    break;
                case DataPointSecurityAreaArmStateName:
                    CheckSecurityAreaArmingStates();
                    break;
                case DataPointKeypadSettingModeStateName:
                    Set(GetSpecificDataPoints(DataPointKeypadSettingModeStateName).All(keypad => string.IsNullOrEmpty(keypad.MonitorValues?.NewValue) || keypad.MonitorValues.NewValue.Equals("0")), nameof(IsNoKeypadInSettingMode));
                    break;
                case DataPointTestRunStateName:
                    if ("1".Equals(newValue) || "2".Equals(newValue))
                    {
                        DialogResult = true;
                        ConfirmDialog();
                    }
                    break;
                case DataPointTestRunResultName:
                    testRunResultExists = !string.IsNullOrEmpty(newValue);
                    RaisePropertyChanged(nameof(IsSkipInstallerTestOptionVisible));
                    break;
            }

            RaisePropertyChanged(nameof(RunInstallerTestEnabled));
        }
    }
}

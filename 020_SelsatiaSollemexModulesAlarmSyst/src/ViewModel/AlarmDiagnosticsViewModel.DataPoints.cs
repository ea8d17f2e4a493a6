using System.Linq;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;

namespace Selsatia.Sollemex.Modules.AlarmSystem.ViewModel
{
    /// <summary>
    /// The control unit's monitored test data points: the test run state and the result of the last test.
    /// </summary>
    public partial class AlarmDiagnosticsViewModel
    {
        /// <summary>
        /// A new test run state ("0" none, "1" direct connection test, "2" repeater connection test) updates the
        /// running flags and the completion info; a new test run result is parsed and shown.
        /// </summary>
        private void DataPointChanged(IDataPointModel dataPoint)
        {
            var monitorValues = dataPoint?.MonitorValues;
            if (monitorValues?.NewValue == null)
            {
                return;
            }

            if (dataPoint.LogicalName == DataPointTestRunStateName)
            {
                directConnectionTestRunning = monitorValues.NewValue.Equals("1");
                repeaterConnectionTestRunning = monitorValues.NewValue.Equals("2");
                InitTestCompletionInfo(monitorValues.OldValue ?? "0", monitorValues.NewValue);
                OnInstallerTestRunningChanged(directConnectionTestRunning || repeaterConnectionTestRunning);
            }
            else if (dataPoint.LogicalName == DataPointTestRunResultName && diagnosticResultParser.CanParse(monitorValues.NewValue))
            {
                diagnosticResult = diagnosticResultParser.Parse(monitorValues.NewValue);
                RaisePropertyChanged(nameof(ShouldShowInstallerTestResults));
                ShowLatestTestResultsInView();
            }
        }

        /// <summary>
        /// The repeater part of the installer test is required once the installation holds a wireless repeater.
        /// </summary>
        private void EvaluateInstallationContainsRepeater(IAlarmComponentModel[] components)
        {
            containsRepeater = components != null && components.Any(component => AlarmSystemTypeUrns.WirelessRepeater.Equals(component.TypeUrn));
            RaisePropertyChanged(nameof(RepeaterTestRequiered));
        }
    }
}

/*
 * Defines what an alarm diagnostics view model must expose: two lists of diagnostics items, flags
 * and texts for the installer and repeater test states, and one method that starts or stops the
 * installer test. Inheriting Prism's INavigationAware adds the callbacks for region navigation.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.ViewModel
{
    using Selsatia.Sollemex.Universal.Collections;

    using Prism.Regions;

    public interface IAlarmDiagnosticsViewModel: INavigationAware
    {
        /// <summary>
        /// Both lists use the same item interface; only the property tells standard items apart
        /// from installer test items.
        /// </summary>
        SelsatiaObservableCollection<IAlarmDiagnosticsItemViewModel> StandardItems { get; }
        SelsatiaObservableCollection<IAlarmDiagnosticsItemViewModel> InstallerTestItems { get; }

        int SelectedTabIndex { get; set; }

        string InstallerTestOperationText { get; }

        bool TestRunning { get; }

        bool InstallerTestRunning { get; }

        bool RepeaterTestRunning { get; }

        string InstallerTestStatus { get; }

        bool ShowTestDurationTimer { get; }
        string LabelRemainingTimeContent { get; set; }

        bool IsInstallerTestCompleted { get; }

        bool IsRepeaterTestCompleted { get; }

        bool CanExecuteStartStopInstallerTest { get; }

        bool RepeaterTestRequiered { get; }

        bool ShouldShowInstallerTestResults { get; }
        string InstallerTestResultTimeStamp { get; }

        /// <summary>
        /// Executes the start installer test command.
        /// </summary>
        void ExecuteStartStopInstallerTest();
    }
}

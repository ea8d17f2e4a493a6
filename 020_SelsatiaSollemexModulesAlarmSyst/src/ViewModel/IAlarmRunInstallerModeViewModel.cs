namespace Selsatia.Sollemex.Modules.AlarmSystem.ViewModel
{
    using System;

    using Selsatia.Sollemex.Universal.Interfaces.ViewModels;

    using JetBrains.Annotations;

    /// <summary>
    /// Dialog that starts installer mode and yields a bool result; it is IDisposable, so whoever
    /// creates it disposes it once the dialog is closed.
    /// </summary>
    public interface IAlarmRunInstallerModeViewModel : IDialogViewModel<bool>, IDisposable
    {
        string DialogTitleText { get; }
        string IntroductionText { get; }
        string AdditionalText { get; }
        string ConfirmButtonText { get; }
        string DeclineButtonText { get; }

        /// <summary>
        /// Tells whether the installer test may be started from this dialog.
        /// </summary>
        bool RunInstallerTestEnabled { get; }
        bool IsAlarmSystemConfigurable { get; }

        /// <summary>
        /// Together with IsNoKeypadInSettingMode, a condition the dialog can report before the test
        /// is run.
        /// </summary>
        bool AreSecurityAreasDisabled { get; }
        bool IsNoKeypadInSettingMode { get; }

        /// <summary>
        /// The value of the dialog result.
        /// </summary>
        bool DialogResult { get;  }

        /// <summary>
        /// Flag which indicates whether the skip installer test option checkbox should be visible or not.
        /// </summary>
        bool IsSkipInstallerTestOptionVisible { get; }

        /// <summary>
        /// Flag which indicates whether the installer test is going to be skipped or not.
        /// If this flag is true, the alarm system get directly into the configuration mode.
        /// </summary>
        bool SkipInstallerTest { get; set; }

        /// <summary>
        /// Runs the installer test and closes the dialog.
        /// </summary>
        [UsedImplicitly]
        void RunTest();

        /// <summary>
        /// Cancels the dialog.
        /// </summary>
        [UsedImplicitly]
        void CloseDialog();
    }
}

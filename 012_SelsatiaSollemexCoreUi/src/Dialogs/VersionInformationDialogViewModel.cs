/*
 * Backs the version information dialog. ConfirmCommand ignores its parameter and calls
 * ConfirmVersionInfo. NavigateToReleaseNotes exposes the standard WPF Help routed command, so
 * handling it is left to whichever command binding answers Help.
 */
namespace Selsatia.Sollemex.Core.Ui.Dialogs
{
    using System.Windows.Input;

    using Prism.Commands;

    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Universal;
    using Selsatia.Sollemex.Universal.Interfaces.Core;

    /// <summary>
    /// Shows version information; confirming records the Obvobex version as seen, then closes the
    /// dialog.
    /// </summary>
    public class VersionInformationDialogViewModel : MessageDialogViewModel, IVersionInformationDialogViewModel
    {
        private readonly IComponentVersions componentVersions;

        private readonly ISettingsModel settingsModel;

        public VersionInformationDialogViewModel(
            IDialogService dialogService,
            IComponentVersions componentVersions,
            ISettingsModel settingsModel)
            : base(dialogService)
        {
            this.componentVersions = componentVersions;
            this.settingsModel = settingsModel;
            this.ViewName = "VersionInformationDialog";
            this.ConfirmCommand = new DelegateCommand<string>(parameter => ConfirmVersionInfo());
        }

        public ICommand ConfirmCommand { get; }

        public ICommand NavigateToReleaseNotes => ApplicationCommands.Help;

        public void ConfirmVersionInfo()
        {
            // The version is recorded in settings before the dialog closes, using a close command
            // whose action does nothing.
            this.settingsModel.AddConfirmedObvobexVersionInfo(componentVersions.Obvobex);

            base.Close(new MessageDialogCommand(commandType => { }));
        }

        /// <summary>
        /// The explicit interface implementation forwards straight to the base Close.
        /// </summary>
        void IDialogBase.Close(MessageDialogCommand result)
        {
            base.Close(result);
        }
    }
}

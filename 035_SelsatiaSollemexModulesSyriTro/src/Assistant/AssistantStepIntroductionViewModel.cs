/*
 * View model for the dialog that introduces an assistant step with a video, a title and a
 * description. ShowDialog first stores the three values and then opens this view model through the
 * dialog service, so the values are in place before the view shows them. HelpVideosEnabled asks
 * the suppression service on every read. EnableHelpVideosCommand writes to that same service,
 * either re-enabling help videos or suppressing them.
 */
namespace Selsatia.Sollemex.Modules.SyriTro.Assistant
{
    using System.Windows.Input;

    using Selsatia.Sollemex.Core.Contracts.Dialogs;
    using Selsatia.Sollemex.Universal;

    /// <summary>
    /// View model of the assistant step introduction dialog.
    /// </summary>
    internal class AssistantStepIntroductionViewModel : DialogViewModelBase<string>, IAssistantStepIntroductionViewModel
    {
        private readonly IDialogService dialogService;
        private readonly ISuppressDialogService suppressDialogService;

        public AssistantStepIntroductionViewModel(IDialogService dialogService, ISuppressDialogService suppressDialogService)
        {
            this.dialogService = dialogService;
            this.suppressDialogService = suppressDialogService;
            this.CloseCommand = new RelayCommand(_ => this.Close(), false);
            this.EnableHelpVideosCommand = new RelayCommand(this.EnableHelpVideos, false);
            this.ViewName = "AssistantStepIntroduction";
        }

        public string Source { get; private set; }

        public string Title { get; private set; }

        public string Description { get; private set; }

        public ICommand CloseCommand { get; }

        public ICommand EnableHelpVideosCommand { get; set; }

        /// <summary>
        /// Negation: true while the help videos dialog is not suppressed. The value is not cached,
        /// so it always reflects the service's current state.
        /// </summary>
        public bool HelpVideosEnabled => !this.suppressDialogService.IsSuppressed(SuppressibleDialog.HelpVideos);

        public void ShowDialog(string videoSource, string title, string description, bool dispatchAsync)
        {
            this.Source = videoSource;
            this.Title = title;
            this.Description = description;
            this.dialogService.ShowDialog(this, dispatchAsync);
        }

        private void EnableHelpVideos(object value)
        {
            // A parameter that is not a bool, including null, is ignored and leaves the setting
            // unchanged.
            if (value is bool bValue)
            {
                // true re-enables the help videos dialog; false marks it as not to be shown again.
                if (bValue)
                {
                    this.suppressDialogService.ShowAgainDialog(SuppressibleDialog.HelpVideos);
                }
                else
                {
                    this.suppressDialogService.DontShowAgainDialog(SuppressibleDialog.HelpVideos);
                }
            }
        }
    }
}

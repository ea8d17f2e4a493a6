/*
 * Backs a dialog that warns when no device certificate is present before the assistant moves on.
 * Callers set HasMissingCertificates and then call Show. Show displays the dialog only if
 * certificates are missing and the suppression service does not suppress it; otherwise it returns
 * a result with Leave true at once. SkipCheck mirrors the persisted suppression flag: it is read
 * from the service at construction and written back on each actual change. The close and continue
 * commands end the dialog with Leave false and Leave true.
 */
using System.Windows.Input;
using Selsatia.Sollemex.Core.Contracts.Dialogs;
using Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps.Hints;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal;

namespace Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps.ComponentAndConsumerConfiguration
{
    ///<inheritdoc/>
    internal class AssistantCheckDeviceCertificateDialogViewModel : DialogViewModelBase<IResult>, IAssistantCheckDeviceCertificateDialogViewModel
    {
        private readonly IDialogService dialogService;
        private readonly ISuppressDialogService suppressDialogService;
        /// <summary>
        /// Cached copy of the suppression flag behind SkipCheck, kept in step with the service by
        /// the SkipCheck setter.
        /// </summary>
        private bool skipCheck;

        /// <summary>
        /// Initializes a new instance of the <see cref="AssistantCheckDeviceCertificateDialogViewModel"/> class.
        /// </summary>
        /// <param name="dialogService">The dialog service.</param>
        /// <param name="suppressDialogService">The suppress dialog service.</param>
        public AssistantCheckDeviceCertificateDialogViewModel(IDialogService dialogService, ISuppressDialogService suppressDialogService)
        {
            this.dialogService = dialogService;
            this.suppressDialogService = suppressDialogService;

            this.ViewName = "AssistantCheckDeviceCertificateDialog";
            this.CloseCommand = new RelayCommand(obj => this.Close(obj));
            this.ContinueCommand = new RelayCommand(this.Continue);
            // Reads the stored flag so the skip option starts in the state saved by an earlier
            // choice.
            skipCheck = CurrentSuppressionState();
        }

        /// <inheritdoc/>
        public ICommand ContinueCommand { get; }

        /// <inheritdoc/>
        public ICommand CloseCommand { get; }

        /// <inheritdoc/>
        public bool HasMissingCertificates { get; set; }

        /// <inheritdoc/>
        public string MissingCertificatesText => Resources.Resources.AssistantComponentCertificatesEmpty;

        /// <inheritdoc/>
        public bool SkipCheck
        {
            get => skipCheck;

            set
            {
                // Only real changes reach the service, so assigning the same value again does not
                // rewrite the suppression entry.
                if (value != skipCheck)
                {
                    skipCheck = value;
                    HandleSkipChange();
                }
            }
        }

        /// <inheritdoc/>
        public IResult Show()
        {
            // Suppression is queried from the service again here rather than taken from the cached
            // field.
            if (HasMissingCertificates && !CurrentSuppressionState())
            {
                return dialogService.ShowDialog<IResult>(this);
            }

            // No dialog is needed, so the caller gets the same result that the continue command
            // would produce.
            return new ConfigurationHintResult { Leave = true };
        }

        private void HandleSkipChange()
        {
            if (skipCheck)
            {
                suppressDialogService.DontShowAgainDialog(SuppressibleDialog.AssistantSkipDeviceCertificateCheck);
            }
            else
            {
                suppressDialogService.ShowAgainDialog(SuppressibleDialog.AssistantSkipDeviceCertificateCheck);
            }
        }

        private bool CurrentSuppressionState()
        {
            var suppressed = suppressDialogService.IsSuppressed(SuppressibleDialog.AssistantSkipDeviceCertificateCheck);
            return suppressed;
        }

        private void Close(object obj)
        {
            // Dismissing reports Leave false, unlike Continue and the skipped-dialog path in Show.
            base.Close(new ConfigurationHintResult { Leave = false });
        }

        private void Continue(object obj)
        {
            base.Close(new ConfigurationHintResult { Leave = true });
        }
    }
}

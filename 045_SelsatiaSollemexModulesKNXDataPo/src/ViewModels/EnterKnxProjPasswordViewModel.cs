/*
 * Password dialog for a KNX project import. TryPassword runs the injected import with the entered
 * password and stores the result. When the injected success predicate accepts the result, the
 * dialog closes; otherwise PasswordWrongEvent is raised so the view can react.
 */
using System;
using System.Threading.Tasks;
using Selsatia.Sollemex.Core.Ui.Dialogs;
using Selsatia.Sollemex.Modules.KNXDataPoint.Contracts;
using Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces;
using Selsatia.Sollemex.Universal;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.ViewModels
{
    public class EnterKnxProjPasswordViewModel : MessageDialogViewModel, IEnterKnxProjPasswordViewModel
    {
        private readonly Func<string, Task<KnxProjImportResult>> importKnxProj;
        private readonly Func<KnxProjImportResult, bool> success;
        public event EventHandler TryPasswordEvent;
        public event EventHandler PasswordWrongEvent;

        public EnterKnxProjPasswordViewModel(IDialogService dialogService, Func<string, Task<KnxProjImportResult>> importKnxProj, Func<KnxProjImportResult, bool> success)
            : base(dialogService)
        {
            this.importKnxProj = importKnxProj;
            this.success = success;
            this.ViewName = "EnterKnxProjPasswordView";
        }

        public KnxProjImportResult KnxProjImportResult { get; set; }

        public string EnteredPassword
        {
            get { return this.Get<string>(); }
            set { this.Set(value); }
        }

        /// <summary>
        /// TryPasswordEvent fires before the import starts, so the view can show progress.
        /// </summary>
        public async void TryPassword()
        {
            this.TryPasswordEvent?.Invoke(this, EventArgs.Empty);
            // ConfigureAwait(true) resumes on the captured context, so Close and the event run
            // back on that context.
            this.KnxProjImportResult = await this.importKnxProj(this.EnteredPassword).ConfigureAwait(true);
            if (this.success(this.KnxProjImportResult))
            {
                // After closing, the result stays readable through KnxProjImportResult.
                this.Close(new MessageDialogCommand());
            }
            else
            {
                this.PasswordWrongEvent?.Invoke(this, EventArgs.Empty);
            }
        }

        public void CancelPasswordDialog()
        {
            this.Cancel();
        }
    }
}

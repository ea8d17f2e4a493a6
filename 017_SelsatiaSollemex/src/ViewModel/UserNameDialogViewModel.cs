/*
 * View model for a dialog that asks for a user name, stores it in settings and closes. Setting
 * UserName re-queries SaveCommand, so Save is enabled only while the name has non-whitespace
 * content.
 */
using System.Windows.Input;
using Selsatia.Sollemex.ConfigurationServiceClient;
using Selsatia.Sollemex.Core.Ui.Dialogs;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Interfaces.Core;
using Microsoft.Practices.Prism.Commands;

namespace Selsatia.Sollemex.ViewModel
{
    public class UserNameDialogViewModel : MessageDialogViewModel
    {
        private string userName;

        public UserNameDialogViewModel(IDialogService dialogService) : base(dialogService)
        {
            this.ViewName = "UserNameDialog";

            // The command parameter is ignored: both Save and CanSave read the UserName field.
            this.SaveCommand = new DelegateCommand<string>((t) => { Save(); }, (t) => CanSave());
        }

        public string UserName
        {
            get { return this.userName; }
            set
            {
                this.userName = value;
                this.SaveCommand.RaiseCanExecuteChanged();
            }
        }

        public ICommand SaveCommand { get; private set; }

        public void Save()
        {
            // A fresh SettingsModel receives the name, not trimmed, so " x " is stored with its
            // spaces. Calling Save directly skips the CanSave check.
            ISettingsModel settingsModel = new SettingsModel();

            settingsModel.UserName = this.UserName;

            this.Close(new MessageDialogCommand(_ => { }));
        }

        private bool CanSave()
        {
            // Null, empty and whitespace-only names give false: "  " is rejected, while " x " is
            // accepted.
            if (!string.IsNullOrEmpty(userName) && !string.IsNullOrEmpty(userName.Trim()))
            {
                return true;
            }

            return false;
        }
    }
}

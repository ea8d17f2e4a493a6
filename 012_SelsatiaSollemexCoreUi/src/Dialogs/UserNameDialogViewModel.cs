/*
 * Collects a user name. SaveCommand is enabled only while the name contains a character other than
 * whitespace. Running it writes the name to the settings model and closes the dialog with a
 * command that does nothing.
 */
namespace Selsatia.Sollemex.Core.Ui.Dialogs
{
    using System;
    using System.Windows.Input;

    using Prism.Commands;

    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Universal;
    using Selsatia.Sollemex.Universal.Extensions;
    using Selsatia.Sollemex.Universal.Interfaces.Core;

    public class UserNameDialogViewModel : MessageDialogViewModel, IUserNameDialogViewModel
    {
        private readonly ISettingsModel settingsModel;
        private string userName;

        public UserNameDialogViewModel(IDialogService dialogService, ISettingsModel settingsModel)
            : base(dialogService)
        {
            this.settingsModel = settingsModel;
            this.ViewName = "UserNameDialog";
            this.SaveCommand = new DelegateCommand<string>(
                parameter =>
                {
                    Save();
                },
                parameter =>
                {
                    return CanSave();
                });
        }

        public string UserName
        {
            get => userName;
            set
            {
                this.userName = value;
                // Re-queries enablement on every edit. For example, "  " disables saving and " a"
                // enables it.
                this.SaveCommand.RaiseCanExecuteChanged();
            }
        }

        public DelegateCommand<string> SaveCommand { get; }

        public void Save()
        {
            settingsModel.UserName = UserName;

            // The close command carries an action that does nothing.
            base.Close(new MessageDialogCommand(commandType => { }));
        }

        private bool CanSave()
        {
            // The trimmed check catches names made only of whitespace, such as "   ".
            if (String.IsNullOrEmpty(userName) || String.IsNullOrEmpty(userName.Trim()))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The explicit interface implementation forwards to the base Close.
        /// </summary>
        void IDialogBase.Close(MessageDialogCommand result)
        {
            base.Close(result);
        }
    }
}

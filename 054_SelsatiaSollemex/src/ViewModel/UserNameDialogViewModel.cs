/*
 * Asks the user for a user name. The dialog can be saved only while the name has non-whitespace
 * text. Saving puts the name into a new SettingsModel and closes the dialog.
 */
using System.Windows.Input;
using Selsatia.Sollemex.ConfigurationServiceClient;
using Selsatia.Sollemex.Core.Ui.Dialogs;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Extensions;
using Prism.Commands;

namespace Selsatia.Sollemex.ViewModel
{
    public class UserNameDialogViewModel : MessageDialogViewModel
    {
        private string userName;

        public UserNameDialogViewModel(IDialogService dialogService) : base(dialogService)
        {
            ViewName = "UserNameDialog";
            // The command's parameter is ignored; both execution and the can-execute check depend
            // only on the UserName property.
            SaveCommand = new DelegateCommand<string>(_ => { Save(); }, _ => { return CanSave(); });
        }

        public string UserName
        {
            get => userName;
            set
            {
                // The can-execute check is re-raised after each assignment, so a bound save button
                // updates its enabled state as the user types.
                userName = value;
                SaveCommand.RaiseCanExecuteChanged();
            }
        }

        public ICommand SaveCommand { get; }

        public void Save()
        {
            var settings = new SettingsModel();
            settings.UserName = UserName;
            Close(new MessageDialogCommand(_ => { }));
        }
        private bool CanSave()
        {
            // The name must be non-empty after trimming. For example, "  " trims to "" and returns
            // false, while " a " trims to "a" and returns true.
            if (!string.IsNullOrEmpty(userName) && !string.IsNullOrEmpty(userName.Trim())) return true;
            return false;
        }
    }
}

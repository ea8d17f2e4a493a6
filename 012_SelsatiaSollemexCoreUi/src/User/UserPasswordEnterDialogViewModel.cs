/*
 * Dialog view model that asks for a password and yields it as the dialog's string result.
 * ShowAsync clears Password and passes this instance to the dialog service. SavePassword closes
 * with the current Password and CloseDialog closes with null, so a cancel is told apart by null. A
 * saved empty entry instead gives an empty string.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal;

using System.Threading.Tasks;

namespace Selsatia.Sollemex.Core.Ui.User
{
    public class UserPasswordEnterDialogViewModel  : DialogViewModelBase<string>, IUserPasswordEnterDialogViewModel
    {
        private readonly IDialogService dialogService;

        public UserPasswordEnterDialogViewModel(IDialogService dialogService)
        {
            this.dialogService = dialogService;
         

            ViewName = ViewNames.UserPasswordEnterDialog;
        }

        #region Properties



        public string Password
        {
            get => Get<string>();
            set => Set(value);
        }

        public bool PasswordConsistently
        {
            get => Get<bool>();
            set => Set(value);
        }

        public string PasswordHintText => Resources.Resources.PasswordHintText;

        public string ChangePasswordText => Resources.Resources.UserPasswordConfirmText;

        #endregion

        #region Methods

        public void CloseDialog()
        {
            this.Close(null);
        }

        public void SavePassword()
        {
            this.Close(Password);
        }
        #endregion
        #region IDialogViewModel<string>
        public Task<string> ShowAsync()
        {
            // Cleared on each show so a reused instance does not prefill the previous entry.
            Password = string.Empty;
            return dialogService.ShowDialogAsync(this);
        }
        #endregion IDialogViewModel<string>
    }
}

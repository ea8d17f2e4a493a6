/*
 * Password entry dialog view model whose dialog result is a string. Besides the bound Password and
 * a consistency flag, it offers ShowAsync returning a Task of string, plus separate save and close
 * calls.
 */
using System.Threading.Tasks;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;

namespace Selsatia.Sollemex.Core.Ui.User
{
    public interface IUserPasswordEnterDialogViewModel : IDialogViewModel<string>
    {
        string ChangePasswordText { get; }

        string Password { get; set; }

        bool PasswordConsistently { get; set; }

        string PasswordHintText { get; }

        void CloseDialog();

        void SavePassword();

        Task<string> ShowAsync();
    }
}

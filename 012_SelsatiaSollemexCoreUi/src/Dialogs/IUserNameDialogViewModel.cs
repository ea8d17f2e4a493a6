using Selsatia.Sollemex.Core.Contracts;

namespace Selsatia.Sollemex.Core.Ui.Dialogs
{
    /// <summary>
    /// The dialog that asks for the user name at start.
    /// </summary>
    public interface IUserNameDialogViewModel : IDialogBase
    {
    }
}

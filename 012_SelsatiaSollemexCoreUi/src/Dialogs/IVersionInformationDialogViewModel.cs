/*
 * Version dialog view model that adds confirm and release notes commands to the message dialog
 * contracts.
 */
using Selsatia.Sollemex.Core.Contracts;
using System.Windows.Input;

namespace Selsatia.Sollemex.Core.Ui.Dialogs
{
    public interface IVersionInformationDialogViewModel : IMessageDialogViewModel, IDialogBase
    {
        ICommand ConfirmCommand { get; }

        ICommand NavigateToReleaseNotes { get; }
    }
}

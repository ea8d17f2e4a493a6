/*
 * Declares a dialog view model with a string result and two commands for navigating away from the
 * dialog.
 */
using System.Windows.Input;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;

// ReSharper disable once CheckNamespace
namespace Selsatia.Sollemex.Core.Dialogs
{
    public interface INoDeviceAssignedDialogViewModel : IDialogViewModel<string>
    {
        ICommand GoToBuildingsAndDevicesCommand { get; }
        ICommand GoBackCommand { get; }
    }
}

/*
 * A dialog view model with a string result that offers two commands: go to buildings and devices,
 * or go back.
 */
using System.Windows.Input;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;

namespace Selsatia.Sollemex.Core.Ui.Interfaces.Dialogs
{
    public interface INoDeviceAssignedDialogViewModel:IDialogViewModel<string>
    {
        ICommand GoToBuildingsAndDevicesCommand { get; }

        ICommand GoBackCommand { get; }

    }
}

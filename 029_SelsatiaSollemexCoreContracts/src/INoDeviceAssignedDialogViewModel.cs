/*
 * Dialog with a string result, settable title and message text, and commands to go back or to the
 * buildings and devices view; a flag controls that view's button.
 */
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;
using System.Windows.Input;

namespace Selsatia.Sollemex.Core.Contracts
{
    public interface INoDeviceAssignedDialogViewModel : IDialogViewModel<string>
    {
        ICommand GoToBuildingsAndDevicesCommand { get; }
        ICommand GoBackCommand { get; }

        string MessageText { get; set; }
        string DialogTitleText { get; set; }
        bool ShowBuildingViewButton { get; set; }
    }
}

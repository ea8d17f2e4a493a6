/*
 * Window view model contract exposing the confirm command, the confirm button's text, visibility
 * and enabled state, and a reconfigure call.
 */
using System.Windows.Input;

namespace Selsatia.Sollemex.Core.Ui.DataPoints.ViewModels
{
    public interface IDataPointContainerWindowViewModel
    {
        ICommand ConfirmDataPointSelectionCommand { get; }

        string ConfirmButtonText { get; }

        bool IsConfirmButtonVisible { get; }

        bool IsConfirmButtonEnabled { get; }

        void ReconfigureView();
    }
}

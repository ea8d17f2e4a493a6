/*
 * Undo history view bound to an undo/redo view model. When its history popup closes, WPF
 * re-evaluates the CanExecute state of every command.
 */
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Input;
using Selsatia.Sollemex.Core.Ui.Interfaces.ViewModel;
using Selsatia.Sollemex.Interactivity;

namespace Selsatia.Sollemex.Core.Ui
{
    public partial class UndoHistoryControl
    {
        public UndoHistoryControl()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Only this constructor subscribes to the popup and registers with the control resetter.
        /// </summary>
        public UndoHistoryControl(IUndoRedoRegionViewModel viewModel, IControlResetter controlResetter)
        {
            this.DataContext = viewModel;
            this.InitializeComponent();

            this.popUpUndoHistory.Closed += this.PopUpUndoHistoryOnClosed;
            controlResetter.AddUnreachableControl(this);
        }

        private void PopUpUndoHistoryOnClosed(object sender, System.EventArgs eventArgs)
        {
            // Forces CanExecute to be re-evaluated now rather than on the next input event.
            CommandManager.InvalidateRequerySuggested();
        }
    }
}

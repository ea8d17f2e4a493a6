using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Selsatia.Sollemex.Core.Interfaces.ViewModel;

namespace Selsatia.Sollemex.View
{
    /// <summary>
    /// Interaktionslogik für UndoHistoryControl.xaml
    /// </summary>
    public partial class UndoHistoryControl
    {
        public UndoHistoryControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Closed handler is attached only here; a control built with the parameterless constructor
        /// never requeries on close.
        /// </summary>
        public UndoHistoryControl(IUndoRedoRegionViewModel viewModel)
            : this()
        {
            DataContext = viewModel;
            
            // Refresh the command states when the popup is closed.
            popUpUndoHistory.Closed += PopUpUndoHistoryOnClosed;
        }

        /// <summary>
        /// If the popup is closed, the command states are requeried.
        /// </summary>
        private void PopUpUndoHistoryOnClosed(object sender, EventArgs eventArgs)
        {
            // Forces every command's CanExecute to be re-evaluated, so undo/redo buttons reflect
            // any change made from the popup.
            CommandManager.InvalidateRequerySuggested();
        }
    }
}

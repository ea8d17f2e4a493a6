/*
 * Code-behind for the undo/redo button view; the parameterless constructor builds the XAML tree,
 * and the other also binds it to an IUndoRedoButtonViewModel.
 */
using System.Windows.Controls;
using Selsatia.Sollemex.Core.Interfaces.ViewModel;

namespace Selsatia.Sollemex.View
{
    /// <summary>
    /// Interaktionslogik für UndoRedo.xaml
    /// </summary>
    public partial class UndoRedoButtonControl
    {
        public UndoRedoButtonControl()
        {
            InitializeComponent();
        }

        public UndoRedoButtonControl(IUndoRedoButtonViewModel undoRedoButtonViewModel)
            : this()
        {
            DataContext = undoRedoButtonViewModel;
        }
    }
}

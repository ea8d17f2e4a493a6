/*
 * Undo/redo button control whose injected constructor binds its view model, builds the XAML, then
 * registers itself with the resetter as an unreachable control.
 */
using System.Windows.Controls;
using System.Windows.Threading;
using Selsatia.Sollemex.Core.Contracts.UndoRedo;
using Selsatia.Sollemex.Interactivity;
using Selsatia.Sollemex.Universal.Helper;

namespace Selsatia.Sollemex.View
{
    /// <summary>
    /// Interaktionslogik für UndoRedo.xaml
    /// </summary>
    internal partial class UndoRedoButtonControl : UserControl
    {
        public UndoRedoButtonControl()
        {
            this.InitializeComponent();
        }

        public UndoRedoButtonControl(IUndoRedoButtonViewModel undoRedoButtonViewModel, IControlResetter controlresetter)
        {
            DataContext = undoRedoButtonViewModel;
            this.InitializeComponent();
            // Registration happens after InitializeComponent, so the resetter receives a fully
            // built control.
            controlresetter.AddUnreachableControl(this);
        }
    }
}

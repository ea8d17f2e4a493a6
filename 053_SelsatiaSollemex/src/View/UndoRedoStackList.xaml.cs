/*
 * Code-behind for a data grid of undo/redo entries: hovering over an entry passes its
 * UndoRedoViewModel to SetMouseOverFlags on the view model, and leaving the grid calls
 * DeleteMouseOverFlags. Once the grid first lays out with items, it forces one more layout update.
 * The mouse handlers use the view model stored by the second constructor.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Selsatia.Sollemex.ViewModel;

namespace Selsatia.Sollemex.View
{
    /// <summary>
    /// Interaktionslogik für UndoRedoStackList.xaml
    /// </summary>
    public partial class UndoRedoStackList
    {
        private readonly UndoRedoListViewModel viewModel;

        /// <summary>
        /// Konstruktor
        /// </summary>
        public UndoRedoStackList()
        {
            InitializeComponent();
        }

        public UndoRedoStackList(UndoRedoListViewModel viewModel)
            : this()
        {
            this.viewModel = viewModel;
            DataContext = viewModel;

            dataGridUndoRedoStackList.LayoutUpdated += DataGridUndoRedoStackListUpdated;
        }

        /// <summary>
        /// Set on the first layout pass that has items, so UpdateLayout is forced only once rather
        /// than on every later LayoutUpdated event.
        /// </summary>
        private bool alreadyScrolled;

        private void DataGridUndoRedoStackListUpdated(object sender, EventArgs e)
        {
            if (!alreadyScrolled && dataGridUndoRedoStackList.Items.Count > 0)
            {
                alreadyScrolled = true;
                UndoRedoStackListLoaded();
            }
        }

        private void UndoRedoStackListLoaded()
        {
            if (dataGridUndoRedoStackList.Items.Count > 0)
            {
                dataGridUndoRedoStackList.UpdateLayout();
            }
        }

        private void SelsatiaButtonMouseEnter(object sender, MouseEventArgs e)
        {
            var widthMarkerBorder = (FrameworkElement) e.OriginalSource;
            var undoRedoViewModel = widthMarkerBorder.DataContext as UndoRedoViewModel;

            // Hover over elements whose data context is not an UndoRedoViewModel leaves the flags
            // unchanged.
            if (undoRedoViewModel != null)
            {
                viewModel.SetMouseOverFlags(undoRedoViewModel);
            }
        }

        private void DataGridUndoRedoStackListMouseLeave(object sender, MouseEventArgs e)
        {
            viewModel.DeleteMouseOverFlags();

            gridMain.CaptureMouse();
            gridMain.ReleaseMouseCapture();
        }
    }
}

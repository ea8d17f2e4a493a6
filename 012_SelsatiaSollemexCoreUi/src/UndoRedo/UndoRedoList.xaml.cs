/*
 * Shows an undo/redo stack in a data grid bound to a list view model passed to the constructor.
 * Hovering over a button inside a row hands that row's item to the view model to set mouse-over
 * flags, and leaving the grid clears them. The first layout pass in which the grid holds items
 * triggers one further layout update.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Selsatia.Sollemex.Core.Ui.UndoRedo
{
    public partial class UndoRedoStackList : UserControl
    {
        private readonly UndoRedoListViewModel viewModel;

        /// <summary>
        /// Set the first time the grid has items, so the layout handler does its work only once.
        /// </summary>
        private bool alreadyScrolledToLastItem;

        public UndoRedoStackList()
        {
            InitializeComponent();
        }

        public UndoRedoStackList(UndoRedoListViewModel viewModel)
        {
            this.viewModel = viewModel;
            DataContext = viewModel;
            InitializeComponent();
            dataGridUndoRedoStackList.LayoutUpdated += DataGridUndoRedoStackListUpdated;
        }

        private void DataGridUndoRedoStackListUpdated(object sender, EventArgs e)
        {
            if (this.alreadyScrolledToLastItem == false && this.dataGridUndoRedoStackList.Items.Count > 0)
            {
                this.alreadyScrolledToLastItem = true;
                this.UndoRedoStackListLoaded();
            }
        }

        private void UndoRedoStackListLoaded()
        {
            if (this.dataGridUndoRedoStackList.Items.Count > 0)
            {
                this.dataGridUndoRedoStackList.UpdateLayout();
            }
        }

        private void SelsatiaButtonMouseEnter(object sender, MouseEventArgs e)
        {
            // The data context of the element under the mouse is the row's item; sources that are
            // not undo/redo items are ignored.
            if (((FrameworkElement)e.OriginalSource).DataContext is UndoRedoViewModel viewModel)
            {
                this.viewModel.SetMouseOverFlags(viewModel);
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

/*
 * Drag-and-drop info that exposes a settable selection collection. It builds a drag message for a
 * view model using a name function given by the caller.
 */
using System;
using System.Collections.ObjectModel;
using Selsatia.Sollemex.Universal.Interfaces.DragDrop;

namespace Selsatia.Sollemex.Core.Ui.Interfaces.ViewModel
{
    public interface ISelectionProvider<T> : IDragDropInfo
    {
        ObservableCollection<object> SelectedItems { get; set; }

        string BuildDragDropMessage(T viewModel, Func<object, string> getName);
    }
}

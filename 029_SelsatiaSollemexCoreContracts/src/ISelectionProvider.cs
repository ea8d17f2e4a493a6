using Selsatia.Sollemex.Universal.Interfaces.DragDrop;
using System;
using System.Collections.ObjectModel;

namespace Selsatia.Sollemex.Core.Contracts
{
    /// <summary>
    /// Drag and drop source that knows the current selection.
    /// </summary>
    public interface ISelectionProvider<T> : IDragDropInfo
    {
        /// <summary>
        /// The model objects that are currently selected in the UI
        /// </summary>
        ObservableCollection<object> SelectedItems { get; set; }
        /// <summary>
        /// The name delegate turns each selected object into text for the drag message.
        /// </summary>
        string BuildDragDropMessage(T viewModel, Func<object, string> getName);
    }
}

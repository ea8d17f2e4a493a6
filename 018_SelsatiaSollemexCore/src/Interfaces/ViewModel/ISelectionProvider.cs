using Selsatia.Sollemex.Universal.Interfaces.DragDrop;
using System;
using System.Collections.ObjectModel;

// ReSharper disable once CheckNamespace
namespace Selsatia.Sollemex.Core.Interfaces.ViewModel
{
    /// <summary>
    /// Provides a method to get all selected view models of a collection 
    /// and all items for the drag &amp; drop operation.
    /// </summary>
    /// <typeparam name="T">Selected ViewModel Type</typeparam>
    public interface ISelectionProvider<T> : IDragDropInfo
    {
        /// <summary>
        /// Gets or sets the selected items.
        /// </summary>
        /// <value>
        /// The selected items.
        /// </value>
        ObservableCollection<object> SelectedItems { get; set; }

        /// <summary>
        /// Builds the drag drop message.
        /// </summary>
        /// <param name="viewModel">The view model.</param>
        /// <param name="getName">Gets the name of an item, which should be displayed in the UI.</param>
        /// <returns>Message which should be displayed during the drag-drop operation.</returns>
        string BuildDragDropMessage(T viewModel, Func<object, string> getName);
    }
}

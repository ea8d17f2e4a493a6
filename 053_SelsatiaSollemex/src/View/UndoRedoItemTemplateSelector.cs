/*
 * Picks a row template for undo/redo entries: UndoRedoViewModel items get UndoItemTemplate when
 * Undoable is true, otherwise RedoItemTemplate.
 */
using System.Windows;
using System.Windows.Controls;
using Selsatia.Sollemex.ViewModel;

namespace Selsatia.Sollemex.View
{
    public class UndoRedoItemTemplateSelector : DataTemplateSelector
    {
        public DataTemplate UndoItemTemplate { get; set; }

        public DataTemplate RedoItemTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var undoRedoViewModel = item as UndoRedoViewModel;
            // Items of any other type fall back to the base selector's choice.
            if (undoRedoViewModel == null) return base.SelectTemplate(item, container);
            if (undoRedoViewModel.Undoable) 
                return UndoItemTemplate;
            else return RedoItemTemplate;
        }
    }
}

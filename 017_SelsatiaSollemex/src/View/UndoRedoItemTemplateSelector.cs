/*
 * Picks a WPF data template for each undo/redo list entry: entries whose model is undoable get the
 * undo template, others the redo template, and non-UndoRedoViewModel items fall back to the base
 * selector.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using Selsatia.Sollemex.Core.Ui.UndoRedo;
using Microsoft.Practices.Prism.Interactivity;

namespace Selsatia.Sollemex.View
{
  public class UndoRedoItemTemplateSelector : DataTemplateSelector
  {
    public DataTemplate UndoItemTemplate { get; set; }

    public DataTemplate RedoItemTemplate { get; set; }

    public override DataTemplate SelectTemplate(object item, DependencyObject container)
    {
      var undoRedoViewModel = item as UndoRedoViewModel;
      if (undoRedoViewModel == null)
        return base.SelectTemplate(item, container);
      // If either template property was never set, that branch returns null.
      return undoRedoViewModel.Model.Undoable ? UndoItemTemplate : RedoItemTemplate;
    }
  }
}

/*
 * Holds the current multi-selection and builds a drag label from it.
 */
using System;
using System.Collections.ObjectModel;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Interfaces.DragDrop;
using Prism.Mvvm;

namespace Selsatia.Sollemex.Core.Ui.ViewModel
{
    public class SelectionProvider<T> : BindableBase, ISelectionProvider<T>, IDragDropInfo
    {
        public SelectionProvider()
        {
            SelectedItems = new SelsatiaObservableCollection<object>();
        }

        public ObservableCollection<object> SelectedItems { get; set; }

        public string DragDropMessage { get; private set; }

        public string BuildDragDropMessage(T viewModel, Func<object, string> getName)
        {
            var numberOfSelectedItems = SelectedItems.Count;

            // With zero or one selected item, the label names the passed view model rather than
            // the selection.
            if (numberOfSelectedItems < 2)
            {
                return getName(viewModel);
            }

            // Only the ends of the selection are named: selecting A, B and C gives "A ... C".
            return string.Format("{0} ... {1}", getName(SelectedItems[0]), getName(SelectedItems[numberOfSelectedItems - 1]));
        }
    }
}

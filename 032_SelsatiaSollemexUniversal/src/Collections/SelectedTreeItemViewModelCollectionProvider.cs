/*
 * Holds one selection list of view models, created with the provider. The property always returns
 * that same observable instance, so every reader sees the same changes.
 */
using System.Collections.ObjectModel;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;

namespace Selsatia.Sollemex.Universal.Collections
{
    public class SelectedTreeItemViewModelCollectionProvider : ISelectedTreeItemViewModelCollectionProvider
    {
        public ObservableCollection<IViewModel> SelectedItems
        {
            get { return selectedItems; }
        }

        private readonly ObservableCollection<IViewModel> selectedItems = new ObservableCollection<IViewModel>();
    }
}

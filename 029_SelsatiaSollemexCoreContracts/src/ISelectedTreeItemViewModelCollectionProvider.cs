/*
 * Enumerable over selected tree view models, backed by an observable collection, with methods to
 * add an item and to get the last one.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Universal.Collections;

namespace Selsatia.Sollemex.Core.Contracts
{
    public interface ISelectedTreeItemViewModelCollectionProvider : IEnumerable<IViewModel>
    {
        SelsatiaObservableCollection<IViewModel> SelectedItems { get; }

        void AddSelectedItem(IViewModel item);

        IViewModel GetLast();
    }
}

/*
 * Builds the change log list from the provider's collection through the item factory. It then sets
 * up the collection's default WPF view to group items by their ChangeLogTimestamp header and to
 * sort them oldest first by ChangeLogOrder. View exposes that configured view for binding.
 */
namespace Selsatia.Sollemex.Core.Ui.ChangeLog
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows.Data;

    using Selsatia.Sollemex.Core.Interfaces.ChangeLog;
    using Selsatia.Sollemex.Core.Ui.Interfaces.ViewModel;
    using Selsatia.Sollemex.Universal.Interfaces.ViewModels;
    using Selsatia.Sollemex.Core.Contracts.ChangeLog;

    public class ChangeLogViewModel : IChangeLogViewModel
    {
        private readonly IEnumerable<IViewModel> changeLogs;

        public ChangeLogViewModel(IChangeLogModelCollectionProvider changeLogModelCollectionProvider, IChangeLogItemViewModelCollectionFactory changeLogItemViewModelCollectionFactory)
        {
            changeLogs = changeLogItemViewModelCollectionFactory.Create(changeLogModelCollectionProvider.GetChangeLogCollection());

            View = CreateChangeLogFilterAndGrouping();
        }

        public ICollectionView View { get; private set; }

        public IEnumerable<IViewModel> ChangeLogs => changeLogs;

        private ListCollectionView GetListCollectionViewChangelog()
        {
            // GetDefaultView returns the same shared view for the same collection. The cast
            // assumes it is a ListCollectionView, which WPF creates for list collections.
            return (ListCollectionView)CollectionViewSource.GetDefaultView(changeLogs);
        }

        private ICollectionView CreateChangeLogFilterAndGrouping()
        {
            var listCollectionView = GetListCollectionViewChangelog();

            if (listCollectionView.GroupDescriptions == null || listCollectionView.SortDescriptions == null)
            {
                throw new System.Exception("ChangeLogs view does not support GroupDescription or SortDescription!");
            }

            // Clearing first stops descriptions from piling up when the shared default view was
            // already configured elsewhere.
            listCollectionView.GroupDescriptions.Clear();
            listCollectionView.GroupDescriptions.Add(new PropertyGroupDescription("ChangeLogTimestamp"));
            listCollectionView.SortDescriptions.Clear();
            listCollectionView.SortDescriptions.Add(new SortDescription("ChangeLogOrder", ListSortDirection.Ascending));

            return listCollectionView;
        }
    }
}

/*
 * Exposes the history panel: it asks the factory to wrap the provider's change-log models in view
 * models, then configures the default WPF collection view over them to group entries by their
 * timestamp header, sort them by creation ticks and hide those marked Invisible. The constructor
 * does all of this, so View is ready as soon as the object exists.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Data;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.ChangeLog;
using Selsatia.Sollemex.Core.Interfaces.ChangeLog;

namespace Selsatia.Sollemex.Core.ChangeLog
{
    public class ChangeLogViewModel : IChangeLogViewModel
    {
        private readonly IViewController viewController;
        private readonly IEnumerable<IViewModel> changeLogs;

        public ChangeLogViewModel(IChangeLogModelCollectionProvider changeLogModelCollectionProvider, IChangeLogItemViewModelCollectionFactory changeLogItemViewModelCollectionFactory, IViewController viewController)
        {
            this.viewController = viewController;
            changeLogs = changeLogItemViewModelCollectionFactory.Create(changeLogModelCollectionProvider.GetChangeLogCollection());
            View = CreateChangeLogFilterAndGrouping();
        }

        public ICollectionView View { get; }

        public string Title => Resources.Resources.History;

        public string AutomationId => "ChangeLogView";

        public IEnumerable<IViewModel> ChangeLogs => changeLogs;

        public bool IsVisible => true;

        public void OpenExtendedHistory()
        {
            viewController.ShowExtendedHistory();
        }

        private ListCollectionView GetListCollectionViewChangelog()
        {
            // The cast holds when changeLogs is a plain IList, not an IBindingList, because WPF's
            // default view for such a list is a ListCollectionView; otherwise it throws
            // InvalidCastException.
            return (ListCollectionView)CollectionViewSource.GetDefaultView(changeLogs);
        }

        private ICollectionView CreateChangeLogFilterAndGrouping()
        {
            var collView = GetListCollectionViewChangelog();
            if (collView.GroupDescriptions == null || collView.SortDescriptions == null)
            {
                throw new Exception("ChangeLogs view does not support GroupDescription or SortDescription!");
            }

            // The default view is shared by every binding to the same collection, so clearing here
            // drops any grouping or sorting set elsewhere.
            collView.GroupDescriptions.Clear();
            collView.GroupDescriptions.Add(new PropertyGroupDescription(nameof(IChangeLogItemViewModel.ChangeLogTimestamp)));

            collView.SortDescriptions.Clear();
            // Ascending ticks put the oldest entry first.
            collView.SortDescriptions.Add(new SortDescription(nameof(IChangeLogItemViewModel.ChangeLogOrder), ListSortDirection.Ascending));

            // Invisible has no change notification, so toggling it later takes effect only when
            // the view re-filters.
            collView.Filter = item => !((IChangeLogItemViewModel)item).Invisible;
            return collView;
        }
    }
}

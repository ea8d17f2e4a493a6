/*
 * Keeps a bindable list of breadcrumb items that mirrors the BreadcrumbItems of the navigation
 * history. Each change to that collection empties the list and rebuilds it, and the last item,
 * which is the current view, is disabled.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Navigation;
using Selsatia.Sollemex.Universal.Collections;

namespace Selsatia.Sollemex.ViewModel
{
    public class NavigationBarViewModel : SelsatiaObservableCollection<BreadCrumbNavigationItem>, IWeakEventListener
    {
        private readonly INavigationHistory navigationHistory;

        private void HideTheBreadCrumbItemForTheCurrentView()
        {
            // The Any check keeps Last from throwing on an empty list when the history has no
            // breadcrumb entries.
            if (this.Any()) this.Last().IsEnabled = false;
        }

        public NavigationBarViewModel(INavigationHistory navigationHistory)
        {
            this.navigationHistory = navigationHistory;
            // Subscribes through the weak event manager, so the history's collection holds no
            // strong reference to this view model.
            CollectionChangedEventManager.AddListener(navigationHistory.BreadcrumbItems, this);
        }

        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            if (e is NotifyCollectionChangedEventArgs)
            {
                Clear();
                // OfType skips any history entry that is not a BreadCrumbNavigationHistoryEntry.
                // Each item gets the entry's callback as its navigation action and starts out
                // enabled.
                foreach (var bookMarkItem in navigationHistory.BreadcrumbItems.OfType<BreadCrumbNavigationHistoryEntry>()) Add(new BreadCrumbNavigationItem(bookMarkItem.CallbackAction) { Text = bookMarkItem.Entry, IsEnabled = true });
                HideTheBreadCrumbItemForTheCurrentView();
            }

            return true;
        }
    }
}

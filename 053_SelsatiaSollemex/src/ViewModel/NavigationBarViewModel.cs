using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using Selsatia.Sollemex.Core.Interfaces.Navigation;
using Selsatia.Sollemex.Core.Navigation;

namespace Selsatia.Sollemex.ViewModel
{
    /// <summary>
    /// Represents the view model for the navigation-bar
    /// </summary>
    /// <seealso cref="System.Collections.ObjectModel.ObservableCollection{Selsatia.Sollemex.ViewModel.BreadCrumbNavigationItem}" />
    /// <seealso cref="System.Windows.IWeakEventListener" />
    public class NavigationBarViewModel : ObservableCollection<BreadCrumbNavigationItem>, IWeakEventListener
    {
        private readonly INavigationHistory navigationHistory;

        public NavigationBarViewModel(INavigationHistory navigationHistory)
        {
            this.navigationHistory = navigationHistory;

            // Weak subscription, so the history does not keep this bar alive.
            CollectionChangedEventManager.AddListener(navigationHistory.BreadcrumbItems, this);
        }

        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            // Any kind of collection change triggers a full rebuild from the history instead of
            // applying the individual change.
            if (e is NotifyCollectionChangedEventArgs)
            {
                //we need to collect all breadcrumb-items and create the corresponding menu-item-entry
                //the clear of the entries and the new creation prevents errors due to wrong collection-list-calls 
                Clear();

                // The entries are added in history order, so the last item is the page currently
                // shown.
                foreach (BreadCrumbNavigationHistoryEntry item in navigationHistory.BreadcrumbItems)
                {
                    this.Add(new BreadCrumbNavigationItem(item.CallbackAction)
                    {
                        Text = item.Entry,
                        IsEnabled = true
                    });
                }

                HideTheBreadCrumbItemForTheCurrentView();
            }
            return true;
        }

        private void HideTheBreadCrumbItemForTheCurrentView()
        {
            // An empty history leaves nothing to disable; Last() would throw on an empty list.
            if (this.Any())
            {
                // The current page stays visible but cannot be clicked, since navigating to it
                // would do nothing.
                this.Last().IsEnabled = false;
            }
        }
    }
}

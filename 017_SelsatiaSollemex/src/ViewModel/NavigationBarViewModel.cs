/*
 * Mirrors the navigation history's breadcrumb items as a bindable list: on every change to that
 * collection the list is cleared and rebuilt, one item per breadcrumb with its text and callback.
 * The final item, which stands for the current view, is disabled so it cannot be clicked.
 */
using System;
using System.Collections.Specialized;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Selsatia.Sollemex.Core.Interfaces.Navigation;
using Selsatia.Sollemex.Universal.Collections;

namespace Selsatia.Sollemex.ViewModel
{
    public class NavigationBarViewModel : ObservableCollection<BreadCrumbNavigationItem>, IWeakEventListener
    {
        private readonly INavigationHistory navigationHistory;

        public NavigationBarViewModel(INavigationHistory navigationHistory)
        {
            this.navigationHistory = navigationHistory;
            CollectionChangedEventManager.AddListener(navigationHistory.BreadcrumbItems, this);
        }

        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            if (e is NotifyCollectionChangedEventArgs)
            {
                // A full rebuild, whatever kind of change arrived, keeps this list identical to
                // the history's items.
                Clear();
                foreach (var item in navigationHistory.BreadcrumbItems)
                {
                    var navigationItem = new BreadCrumbNavigationItem(item.CallbackAction) { Text = item.Entry, IsEnabled = true };
                    Add(navigationItem);
                }

                HideTheBreadCrumbItemForTheCurrentView();
            }

            return true;
        }

        private void HideTheBreadCrumbItemForTheCurrentView()
        {
            // Guards an empty history, where Last would throw.
            if (this.Any())
            {
                var itemForCurrentView = this.Last();
                itemForCurrentView.IsEnabled = false;
            }
        }
    }
}

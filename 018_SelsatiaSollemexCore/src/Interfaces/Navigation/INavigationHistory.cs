/*
 * Back and forward history state. Two boolean properties report whether GoBack and GoForward
 * apply, Add records entries, and breadcrumbs are exposed as an observable collection.
 */
using System.Collections.ObjectModel;
using Selsatia.Sollemex.Core.Navigation;

namespace Selsatia.Sollemex.Core.Interfaces.Navigation
{
    public interface INavigationHistory
    {
        bool CanGoBack { get; }
        bool CanGoForward { get; }

        ObservableCollection<BreadCrumbNavigationHistoryEntry> BreadcrumbItems { get; }

        void GoBackAndClearForwardStepList();
        void GoBack();
        void GoForward();
        void ResetHistory();
        void ResetBreadCrumbs();
        void Add(INavigationHistoryEntry navigationHistoryEntry);
        /// <summary>
        /// GotoStep takes an integer level, which CanGotoStep can test first.
        /// </summary>
        void GotoStep(int level);
        bool CanGotoStep(int level);
    }
}

/*
 * Navigation history with back and forward steps, breadcrumb items, jumps to a given level and
 * region name tracking.
 */
namespace Selsatia.Sollemex.Core.Contracts.Navigation
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    public interface INavigationHistory
    {
        bool CanGoBack { get; }

        bool CanGoForward { get; }

        ObservableCollection<IBreadCrumbNavigationHistoryEntry> BreadcrumbItems { get; }

        /// <summary>
        /// Separate from GoBack, which the contract does not say clears forward steps.
        /// </summary>
        void GoBackAndClearForwardStepList();

        void GoBack();

        void GoForward();

        /// <summary>
        /// retainOpenedProject defaults to false, so a plain call does not keep the opened project.
        /// </summary>
        void ResetHistory(bool retainOpenedProject = false);

        void ResetBreadCrumbs();

        void Add(INavigationHistoryEntry navigationHistoryEntry);

        /// <summary>
        /// CanGotoStep is the matching check for GotoStep.
        /// </summary>
        void GotoStep(int level);

        bool CanGotoStep(int level);

        void SaveCurrentRegionName(string regionName);

        void SetNewRegionName(string regionName);

        IEnumerable<INavigationHistoryEntry> GetProjectNavigationHistoryEntries();
    }
}

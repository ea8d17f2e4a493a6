/*
 * Wraps a navigation history entry for breadcrumb use. It exposes the entry's Id and a single
 * action that first runs the entry's own callback and then hands the entry to the caller-supplied
 * follow-up.
 */
using Selsatia.Sollemex.Core.Contracts.Navigation;
using System;

namespace Selsatia.Sollemex.Core.Navigation
{
    public class BreadCrumbNavigationHistoryEntry : IBreadCrumbNavigationHistoryEntry
    {
        private readonly INavigationHistoryEntry entry;

        public BreadCrumbNavigationHistoryEntry(INavigationHistoryEntry entry, Action<INavigationHistoryEntry> postExecutionAction)
        {
            this.entry = entry;
            this.CallbackAction = () =>
            {
                entry.ExecuteCallback();
                postExecutionAction(entry);
            };
        }

        public INavigationHistoryEntry Entry => this.entry;

        public Action CallbackAction { get; private set; }

        public Guid Id => this.entry.Id;

        public bool Is(string viewName)
        {
            // False when the entry, its URI or the URI text is null; otherwise a prefix match.
            return this.Entry?.NavigationUri?.OriginalString?.StartsWith(viewName) == true;
        }
    }
}

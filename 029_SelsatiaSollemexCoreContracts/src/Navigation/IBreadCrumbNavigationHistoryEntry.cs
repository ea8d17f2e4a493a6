namespace Selsatia.Sollemex.Core.Contracts.Navigation
{
    using System;

    /// <summary>
    /// History entry with an action to run when navigating back to it.
    /// </summary>
    public interface IBreadCrumbNavigationHistoryEntry
    {
        Action CallbackAction { get; }

        INavigationHistoryEntry Entry { get; }

        /// <summary>
        /// Checks if this entry is for the given view name and has the fitting callback set.
        /// </summary>
        /// <param name="viewName">The view name to check against.</param>
        /// <returns>True, if this entry is the one, which could be navigted back to set the callback.</returns>
        bool Is(string viewName);
    }
}

using System;
using System.ComponentModel;

namespace Selsatia.Sollemex.Core.Contracts.Navigation
{
    /// <summary>
    /// Step in navigation history, identified by a Guid.
    /// </summary>
    public interface INavigationHistoryEntry
    {
        Guid Id { get; }

        string Name { get; }

        string RegionName { get; }

        Uri NavigationUri { get; }

        /// <summary>
        /// If set to true, this will be ignored as destination when navigating witht
        /// the back button.
        /// </summary>
        /// <remarks>
        /// This setter is only used for the loading project view. If this changes, it is bad
        /// naming; the loading project view is no distraction, but a page the user wants to get
        /// to and should therefore not be skipped.
        /// </remarks>
        bool SkipStep { get; set; }

        /// <summary>
        /// Checks if this entry refers to the given item.
        /// </summary>
        /// <param name="serviceObject">The item to check.</param>
        /// <returns>True, if this item is the one to go back to, otherwise false.</returns>
        bool Is(INotifyPropertyChanged serviceObject);

        /// <summary>
        /// Moves the entry to another region.
        /// </summary>
        void SetRegionName(string regionName);

        /// <summary>
        /// Runs the stored callback; the named query strings are left out.
        /// </summary>
        void ExecuteCallback(params string[] skipQueryStrings);
    }
}

/*
 * One history entry: an id, a name, a region and a Uri, an optional callback, a settable skip
 * flag, and an Is test against a change-notifying object.
 */
using System;
using System.ComponentModel;

namespace Selsatia.Sollemex.Core.Interfaces.Navigation
{
    public interface INavigationHistoryEntry
    {
        Action CallbackAction { get; }
        Guid Id { get; }
        string Name { get; }
        string RegionName { get; }
        Uri NavigationUri { get; }
        bool SkipStep { get; set; }

        bool Is(INotifyPropertyChanged serviceObject);
    }
}

/*
 * Holds items stamped with a DateTime: Add stores an item with its date, GetNewer returns pairs
 * newer than a given date, RemoveOlder drops older ones, and GetSortedList returns a sorted list.
 * Enumerating the list yields date and item pairs.
 */
using System;
using System.Collections.Generic;

namespace Selsatia.Service.Configuration.Handler.ChangesEvent.DateOrderedList
{
    public interface IDateOrderedList<TItem> : IEnumerable<KeyValuePair<DateTime, TItem>>
    {
        void Add(DateTime date, TItem item);

        IEnumerable<KeyValuePair<DateTime, TItem>> GetNewer(DateTime than);

        void RemoveOlder(DateTime than);

        IDateOrderedList<TItem> GetSortedList();
    }
}

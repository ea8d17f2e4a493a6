/*
 * Keeps timestamped items in a list whose keys are stored in UTC, with add, query, prune and sort
 * running under one private lock. Items are appended in arrival order, and time order is produced
 * only on demand by GetSortedList, which returns a new sorted copy.
 */
using System.Collections.Generic;
using System.Linq;
using Selsatia.BaseSystem.ExtensionMethods;

namespace Selsatia.Service.Configuration.Handler.ChangesEvent.DateOrderedList
{
    public class DateOrderedList<TItem> : List<KeyValuePair<System.DateTime, TItem>>, IDateOrderedList<TItem>
    {
        #region Fields
        /// <summary>
        /// Contains a mutex instance.
        /// </summary>
        private readonly object dictionaryMutex = new object();
        #endregion

        #region Constructors and Destructors
        public DateOrderedList()
        { }

        public DateOrderedList(IEnumerable<KeyValuePair<System.DateTime, TItem>> collection) : base(collection)
        { }
        #endregion

        #region Interface Implementations
        public void Add(System.DateTime date, TItem item)
        {
            lock (this.dictionaryMutex)
            {
                // Converting here gives every later comparison and sort one time basis; for
                // example, a local 10:00 at UTC+2 is stored as 08:00 UTC.
                base.Add(new KeyValuePair<System.DateTime, TItem>(date.ToUniversalTime(), item));
            }
        }

        public IEnumerable<KeyValuePair<System.DateTime, TItem>> GetNewer(System.DateTime than)
        {
            lock (this.dictionaryMutex)
            {
                // The filter is materialised while the lock is held, so the caller enumerates a copy.
                return this.Where(item => item.Key.ToUniversalTime() > than.ToUniversalTime()).ToList();
            }
        }

        /// <summary>
        /// The strict &lt; keeps an item exactly at the bound, while GetNewer's strict &gt; leaves
        /// it out: with keys 09:59, 10:00 and 10:01 and a bound of 10:00, RemoveOlder drops only
        /// 09:59 and GetNewer returns only 10:01.
        /// </summary>
        public void RemoveOlder(System.DateTime than)
        {
            lock (this.dictionaryMutex)
            {
                // The matches are copied to a list first because removing items from the list
                // while the Where query is still enumerating it would throw.
                var remove = this
                    .Where(kvp => kvp.Key.ToUniversalTime() < than.ToUniversalTime())
                    .ToList();

                if (remove.Any())
                {
                    remove.Foreach(kvp => this.Remove(kvp));
                }
            }
        }
        
        /// <summary>
        /// Get a sorted copy.
        /// </summary>
        /// <returns>All items in a sorted list.</returns>
        public IDateOrderedList<TItem> GetSortedList()
        {
            lock (this.dictionaryMutex)
            {
                var list = this.ToList();

                list.Sort(delegate (KeyValuePair<System.DateTime, TItem> pair, KeyValuePair<System.DateTime, TItem> valuePair)
                {
                    return pair.Key.ToUniversalTime().CompareTo(valuePair.Key.ToUniversalTime());
                }
                );

                return new DateOrderedList<TItem>(list);
            }
        }
        #endregion
    }
}

/*
 * Merges several observable source collections into one, holding each item once while at least one
 * source still contains it. Each source gets its own HashSet of what it holds, plus a handler that
 * routes that source's change events, together with its set, into AddItems or RemoveItems. An item
 * is added here the first time any source reports it, and removed only when no source's set still
 * holds it.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces.Helper;

namespace Selsatia.Sollemex.Universal.Collections
{
    public class AggregatedObservableCollection<T>:SelsatiaObservableCollection<T>
    {
        /// <summary>
        /// One set per source, in the order the sources were added; RemoveItems checks all of them
        /// to decide whether an item is still needed.
        /// </summary>
        private readonly IList<HashSet<T>> buffer = new List<HashSet<T>>();
        /// <summary>
        /// Keeps each source's handler referenced for the life of this collection; nothing else
        /// reads the list.
        /// </summary>
        private readonly IList<IWeakCollectionChangeHandler> observer = new List<IWeakCollectionChangeHandler>();
        
        public AggregatedObservableCollection(IEnumerable<IObservableCollection<T>> collections)
        {
            foreach (var collection in collections)
            {
                AddSourceCollection(collection);
            }
        }

        public void AddSourceCollection(IObservableCollection<T> collection)
        {
            var collectionBuffer = new HashSet<T>(collection);
            buffer.Add(collectionBuffer);
            // The lambda captures this source's own set, so its events update only that set.
            observer.Add(new WeakCollectionChangeHandler(collection, eventArgs => ObservedCollectionChanged(eventArgs, collectionBuffer)));
            // Items already present from another source are recorded for this source but not added again.
            AddItems(collection, collectionBuffer);
        }

        private void ObservedCollectionChanged(NotifyCollectionChangedEventArgs obj, HashSet<T> observedCollection)
        {

            switch (obj.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    AddItems(obj.NewItems.OfType<T>(), observedCollection);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    RemoveItems(obj.OldItems.OfType<T>(), observedCollection);
                    break;
                case NotifyCollectionChangedAction.Replace:
                    throw new System.NotImplementedException();
                case NotifyCollectionChangedAction.Move:
                    throw new System.NotImplementedException();
                case NotifyCollectionChangedAction.Reset:
                    // Reset carries no list of old items, so the source's recorded set supplies
                    // them.
                    RemoveItems(observedCollection, observedCollection);
                    break;
                default:
                    throw new System.ArgumentOutOfRangeException();
            }
        }

        private void AddItems(IEnumerable<T> items, HashSet<T> observedCollectionBuffer)
        {
            IList<T> copyToAdd = new List<T>();
            foreach(T item in items)
            {
                observedCollectionBuffer.Add(item);
                if (!Contains(item))
                {
                    copyToAdd.Add(item);
                }
            }
            Add(copyToAdd);
        }

        private void RemoveItems(IEnumerable<T> items, HashSet<T> observedCollectionBuffer)
        {
            IList<T> copyToRemove = new List<T>();
            // ToList snapshots the items first, which is needed when the Reset case passes the
            // same set that this loop removes from.
            foreach (var item in items.ToList())
            {
                observedCollectionBuffer.Remove(item);
                // Example: source A holds {1, 2} and source B holds {2, 3}; when A removes 1 and
                // 2, only 1 leaves this collection, because B's set still holds 2.
                if (!OtherObservedCollectionsWithThatItem(observedCollectionBuffer, item).Any())
                {
                    copyToRemove.Add(item);
                }
            }
            Remove(copyToRemove);
        }

        private IEnumerable<HashSet<T>> OtherObservedCollectionsWithThatItem(HashSet<T> observedCollectionBuffer, T item)
        {
            // Except compares the HashSet instances by reference, so it drops exactly the calling
            // source's set.
            return buffer.Except(new[] {observedCollectionBuffer}).Where(o => o.Contains(item));
        }
    }
}

/*
 * Holds a set of INotifyPropertyChanged items, each paired with a PropertyObserver that the
 * supplied factory builds when the item is added. The items are the keys of a dictionary, so
 * counting, copying, enumerating and membership checks all go through those keys, and an item can
 * be held at most once. Unregister forwards to the collection observer given to SetObserver, so
 * SetObserver must be called first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Universal.Helper;

namespace Selsatia.Sollemex.Universal.Collections
{
    public class ObservedPropertyCollection<T> : ISynchronizedCollection<T>
        where T : class, INotifyPropertyChanged
    {
        private readonly Func<INotifyPropertyChanged, PropertyObserver<T>> createPropertyObserver;

        private readonly IDictionary<T, PropertyObserver<T>> observedObects = new Dictionary<T, PropertyObserver<T>>();

        private ICollectionObserver collectionObserver;

        public ObservedPropertyCollection(IEnumerable<T> sourceCollection
            , Func<INotifyPropertyChanged, PropertyObserver<T>> createPropertyObserver)
        {
            // Assigned before the loop because Add calls it for every source item.
            this.createPropertyObserver = createPropertyObserver;
            foreach (var item in sourceCollection)
            {
                Add(item);
            }
        }

        public int Count
        {
            get { return this.observedObects.Count; }
        }

        public bool IsReadOnly
        {
            // Reports the dictionary's flag as seen through ICollection of key-value pairs, not a
            // flag of its own.
            get { return this.observedObects.IsReadOnly; }
        }

        public void Add(T item)
        {
            var observer = this.createPropertyObserver(item);
            // Dictionary.Add throws ArgumentException when the item is already held, and that
            // includes a duplicate in the constructor's source.
            this.observedObects.Add(item, observer);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            observedObects.Keys.CopyTo(array, arrayIndex);
        }

        public bool Remove(T item)
        {
            return observedObects.Remove(item);
        }

        public void Clear()
        {
            this.observedObects.Clear();
        }

        public bool Contains(T item)
        {
            return this.observedObects.Keys.Contains(item);
        }

        public void SetObserver(ICollectionObserver observer)
        {
            this.collectionObserver = observer;
        }

        public void Unregister()
        {
            this.collectionObserver.Unregister();
        }

        public IEnumerator<T> GetEnumerator()
        {
            return observedObects.Keys.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}

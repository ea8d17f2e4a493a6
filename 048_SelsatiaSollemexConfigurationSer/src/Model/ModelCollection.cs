/*
 * Holds service objects keyed by their Id and reports changes through CollectionChanged in two
 * ways. AddRange, RemoveRange and Clear raise their event at once. The single-item Add and Remove
 * only record the item in a buffer, and RaiseBufferedDeferredChangeEvents later sends those
 * buffers as events. ClearBufferedDeferredChangeEvents drops the buffers without notifying.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.DeferredEventing;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Exceptions;
using Selsatia.Sollemex.Universal.Extensions;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Model
{
    /// <summary>
    ///     Implements a collection which supports access by id and by index
    /// </summary>
    public class ModelCollection : IServiceObjectCollection
    {
        /// <summary>
        /// Lookup, Contains and Remove all go through this key, so two objects whose Ids are equal
        /// count as the same entry even if they are different instances.
        /// </summary>
        private readonly IDictionary<IIdObject, IServiceObject> internalList = new Dictionary<IIdObject, IServiceObject>();

        /// <summary>
        /// Buffers filled by Add and Remove and emptied only by the two buffered-event methods.
        /// </summary>
        private readonly IList<IServiceObject>itemsForDeferredAddEventing = new List<IServiceObject>();
        private readonly IList<IServiceObject>itemsForDeferredDeleteEventing = new List<IServiceObject>();

        public ModelCollection(IIdObject id, IEnumerable<IServiceObject> serviceObjects)
        {
            this.Id = id;
            // Initial items are neither buffered nor announced, and a duplicate Id makes
            // Dictionary.Add throw.
            serviceObjects.ForEach(so => this.internalList.Add(so.Id, so));
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        #region Implementation of IServiceObjectCollection

        public IIdObject Id { get; }

        public int Count { get { return this.internalList.Count; } }

        public bool IsReadOnly { get { return this.internalList.IsReadOnly; } }

        /// <summary>
        /// Returns null for an unknown Id instead of throwing.
        /// </summary>
        public IServiceObject this[IIdObject id]
        {
            get
            {
                if (this.internalList.ContainsKey(id))
                {
                    return this.internalList[id];
                }
                else
                {
                    return null;
                }
            }
        }

        #endregion

        #region Implementation of IEnumerable

        /// <summary>
        /// Yields the dictionary's values, whose order Dictionary does not promise to match
        /// insertion order.
        /// </summary>
        public IEnumerator<IServiceObject> GetEnumerator()
        {
            return this.internalList.Values.GetEnumerator();
        }

        #endregion Implementation of IEnumerable

        #region Implementation of IEnumerable

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.AppendLine(this.Id.Id);
            return sb.ToString();
        }

        #region Implementation of ICollection<IServiceObject>

        /// <summary>
        /// Dictionary.Add throws on a duplicate Id before the buffer line runs, so only items
        /// actually stored are buffered for the later Add event.
        /// </summary>
        public void Add(IServiceObject item)
        {
            this.internalList.Add(item.Id, item);

            this.itemsForDeferredAddEventing.Add(item);
        }

        #endregion

        #region Implementation of IObservableCollection<IServiceObject>

        /// <summary>
        /// Raises one Add event right away and buffers nothing. The cast to IList throws if the
        /// passed list does not also implement non-generic IList.
        /// </summary>
        public void AddRange(IList<IServiceObject> serviceObjects)
        {
            serviceObjects.Foreach(i => this.internalList.Add(i.Id, i));

            this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, (IList)serviceObjects));
        }

        #endregion

        #region Implementation of IObservableCollection

        /// <summary>
        /// Goes through the single-item Add, so these items are buffered rather than announced
        /// immediately.
        /// </summary>
        public void Add(params IServiceObject[] serviceObject)
        {
            serviceObject.ForEach(this.Add);
        }

        #endregion Implementation of IObservableCollection

        public void RemoveRange(IList<IServiceObject> serviceObjects)
        {
            // The filter removes as it tests and ToList forces it to run once, so the event lists
            // only items that were present; an empty Remove event is still raised when nothing
            // matched.
            var removedItems = serviceObjects.Where(s => this.internalList.Remove(s.Id)).ToList();

            this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, (IList)removedItems));
        }

        /// <summary>
        ///     Removes one Item from the collection
        /// </summary>
        /// <param name="deleteMe">item to be removed</param>
        /// <returns>if an entry is removed it return true else it returns false</returns>
        /// <remarks>native method for list uses reference comparision. This method compares the Items on the basis of the Id</remarks>
        public bool Remove(IServiceObject deleteMe)
        {
            // Buffered only on success, so asking to remove an absent Id leaves HasChanges
            // unaffected.
            var removed = this.internalList.Remove(deleteMe.Id);
            if (removed)
            {
                this.itemsForDeferredDeleteEventing.Add(deleteMe);
            }

            return removed;
        }

        #region Implementation of IDeferredObservableCollection

        /// <summary>
        /// Sends removals before additions, each as a copied list so that clearing the buffers
        /// afterwards does not empty the event arguments; if a handler throws, the buffers are not
        /// cleared.
        /// </summary>
        public void RaiseBufferedDeferredChangeEvents()
        {
            if (this.itemsForDeferredDeleteEventing.Any())
            {
                this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, ((IEnumerable<IServiceObject>)this.itemsForDeferredDeleteEventing).ToList()));
            }

            if (this.itemsForDeferredAddEventing.Any())
            {
                this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, ((IEnumerable<IServiceObject>)this.itemsForDeferredAddEventing).ToList()));
            }

            this.itemsForDeferredDeleteEventing.Clear();
            this.itemsForDeferredAddEventing.Clear();
        }

        public void ClearBufferedDeferredChangeEvents()
        {
            this.itemsForDeferredAddEventing.Clear();
            this.itemsForDeferredDeleteEventing.Clear();
        }

        public bool HasChanges()
        {
            return this.itemsForDeferredAddEventing.Any() || this.itemsForDeferredDeleteEventing.Any();
        }

        #endregion Implementation of IDeferredObservableCollection

        #region Implementation of ICollection<IServiceObject>

        /// <summary>
        /// Raises Reset at once, but any buffered Add or Remove items stay and are still sent by
        /// the next RaiseBufferedDeferredChangeEvents.
        /// </summary>
        public void Clear()
        {
            this.internalList.Clear();

            this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        /// <summary>
        /// Leaves the deferred buffers untouched as well.
        /// </summary>
        public void ClearWithoutNotification()
        {
            this.internalList.Clear();
        }

        public bool Contains(IServiceObject item)
        {
            return this.internalList.ContainsKey(item.Id);
        }

        public void CopyTo(IServiceObject[] array, int arrayIndex)
        {
            // Copies in the same unspecified order as enumeration.
            this.internalList.Values.CopyTo(array, arrayIndex);
        }

        #endregion

        #region Event-Methods

        protected virtual void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            this.CollectionChanged?.Invoke(this, e);
        }

        #endregion
    }
}

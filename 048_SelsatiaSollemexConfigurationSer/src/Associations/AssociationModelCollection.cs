using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Cache;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Associations;
using Selsatia.Sollemex.ConfigurationServiceClient.ServiceEventHandling;
using Selsatia.Sollemex.Universal.Extensions;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Associations
{
    /// <summary>
    /// Association links of one service object, keyed by link Id. Add and Remove only buffer their
    /// changes and register this collection with the deferred event container. CollectionChanged
    /// fires for them when RaiseBufferedDeferredChangeEvents runs. Clear is the exception and
    /// raises Reset at once.
    /// </summary>
    public class AssociationModelCollection : IAssociationModelCollection, INotifyChangedEventDeferred
    {
        private readonly IIdObject id;
        private readonly IDeferredEventContainer deferredChangeEventing;

        private readonly IDictionary<IIdObject, IAssociationLink> bidirectionalAssociations =
            new Dictionary<IIdObject, IAssociationLink>();

        /// <summary>
        /// Pending changes, holding the instances that were actually added or removed.
        /// </summary>
        private readonly IList<IServiceObject> itemsForDeferredAddEventing = new List<IServiceObject>();
        private readonly IList<IServiceObject> itemsForDeferredDeleteEventing = new List<IServiceObject>();
        /// <summary>
        /// Taken only by UpdateCollection and Refresh; the other members do not lock.
        /// </summary>
        private readonly object collectionLock = new object();

        public AssociationModelCollection(IIdObject id, IDeferredEventContainer deferredEventBuffer)
        {
            deferredChangeEventing = deferredEventBuffer;
            this.id = id;
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public string ServiceObjectId => id.Id;

        /// <summary>
        /// Gets the number of association links in the collection.
        /// </summary>
        public int Count => bidirectionalAssociations.Count;

        /// <summary>
        /// Gets a value indicating whether the collection is read-only.
        /// </summary>
        public bool IsReadOnly => bidirectionalAssociations.IsReadOnly;

        /// <summary>
        /// Returns the association link with the given ID object.
        /// </summary>
        /// <param name="key">The ID object of the requested association link.</param>
        /// <returns>The association link.</returns>
        /// <exception cref="KeyNotFoundException">If the ID object is not found in the collection.</exception>
        public IAssociationLink this[IIdObject key] => bidirectionalAssociations[key];


        public bool Remove(IAtomAssociationLinkBase associationLinkIdObject)
        {
            return Remove(associationLinkIdObject.Id);
        }

        /// <summary>
        /// Removes all association links from the collection and calls the <see cref="CollectionChanged"/> event.
        /// </summary>
        public void Clear()
        {
            // Pending buffered events are dropped, so nothing queued before this Reset is reported
            // after it.
            ClearBufferedDeferredChangeEvents();
            this.bidirectionalAssociations.Clear();
            this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        /// <summary>
        /// Determines whether the given association link is contained in this collection.
        /// </summary>
        /// <param name="item">The association link to look for.</param>
        /// <returns>True if the association link is contained, false otherwise.</returns>
        public bool Contains(IAssociationLink item)
        {
            // A null item, or one with a null Id, makes the dictionary throw
            // ArgumentNullException.
            return ContainsKey(item?.Id);
        }

        /// <summary>
        /// Determines whether the collection contains an association link with the given key.
        /// </summary>
        /// <param name="key">The IDObject of the association link to look for.</param>
        /// <returns>True if the association link is contained, false otherwise.</returns>
        public bool ContainsKey(IIdObject key)
        {
            return this.bidirectionalAssociations.ContainsKey(key);
        }

        /// <summary>
        /// Removes all association links from the collection without calling the <see cref="CollectionChanged"/> event. Do not use this method if the CollectionChanged event is needed. 
        /// </summary>
        public void ClearWithoutNotification()
        {
            // Pending events are dropped first, so nothing is ever reported for the links cleared
            // here.
            ClearBufferedDeferredChangeEvents();
            this.bidirectionalAssociations.Clear();
        }

        /// <summary>
        /// Copies the association links in the collection to the given array.
        /// </summary>
        /// <param name="array">The array to which the association links will be copied.</param>
        /// <param name="arrayIndex">An index indicating where in the array to copy the association links to.</param>
        public void CopyTo(IAssociationLink[] array, int arrayIndex)
        {
            this.bidirectionalAssociations.Values.CopyTo(array, arrayIndex);
        }

        public void Add(IAssociationLink serviceObject)
        {
            Add(new[] { serviceObject });
        }

        public void UpdateCollection(IServiceChangeEvent serviceChangeEvent)
        {
            lock (collectionLock)
            {
                switch (serviceChangeEvent)
                {
                    // Other event types leave the collection unchanged.
                    case ServiceChangeDeleteAssociationEvent deleteAssociationEvent:
                        Remove(deleteAssociationEvent.Link);
                        break;
                    case ServiceChangeAddAssociationEvent addAssociationEvent:
                        Add(addAssociationEvent.Link);
                        break;
                }
            }
        }

        public void Refresh(IAssociationLink link)
        {
            lock (collectionLock)
            {
                // Only links already present by Id are refreshed; others are ignored.
                if (bidirectionalAssociations.ContainsKey(link.Id))
                {
                    // Remove then Add replaces the stored instance with this one and buffers both
                    // changes. The next raise reports a Remove followed by an Add for the same Id.
                    Remove(link);
                    Add(link);
                }
            }
        }

        public void AddRange(IEnumerable<IAssociationLink> associationLinkCollection)
        {
            Add(associationLinkCollection.ToArray());
        }

        public IEnumerable<IAssociationLink> GetMatching(IUnidirectionalAtomAssociationLink unidirectionalAtomAssociationLink)
        {
            // Lazy over the live dictionary; changing the collection during enumeration throws
            // InvalidOperationException.
            foreach (var associationLink in this)
            {
                if (associationLink.IsAssociatedWith(unidirectionalAtomAssociationLink))
                {
                    yield return associationLink;
                }
            }
        }

        /// <summary>
        /// Returns an enumerator object that can iterate through the collection.
        /// </summary>
        /// <returns>The enumerator object.</returns>
        public IEnumerator<IAssociationLink> GetEnumerator()
        {
            return this.bidirectionalAssociations.Values.GetEnumerator();
        }

        /// <summary>
        /// Returns an enumerator object that can iterate through the collection.
        /// </summary>
        /// <returns>The enumerator object.</returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        public void RaiseBufferedDeferredChangeEvents()
        {
            // Removes are raised before adds. ToList hands handlers a copy, because the lists are
            // cleared afterwards.
            if (itemsForDeferredDeleteEventing.Any())
            {
                this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove,
                    itemsForDeferredDeleteEventing.ToList()));
            }

            if (itemsForDeferredAddEventing.Any())
            {
                this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add,
                    itemsForDeferredAddEventing.ToList()));
            }

            // Cleared only after both events; if a handler throws, the pending changes stay
            // buffered.
            itemsForDeferredDeleteEventing.Clear();
            itemsForDeferredAddEventing.Clear();
        }

        public void ClearBufferedDeferredChangeEvents()
        {
            itemsForDeferredDeleteEventing.Clear();
            itemsForDeferredAddEventing.Clear();
        }

        public bool HasChanges()
        {
            return itemsForDeferredAddEventing.Any() || itemsForDeferredDeleteEventing.Any();
        }

        /// <summary>
        /// Adds an association link to the collection and calls the <see cref="CollectionChanged"/> event.
        /// </summary>
        /// <param name="serviceObject">The association link to add.</param>
        public void Add(params IAssociationLink[] serviceObject)
        {
            serviceObject.ForEach(i =>
            {
                // A link whose Id is already present is skipped without an event, and the stored
                // instance is kept.
                if (!this.bidirectionalAssociations.ContainsKey(i.Id))
                {
                    this.bidirectionalAssociations.Add(i.Id, i);
                    itemsForDeferredAddEventing.Add(i);
                    // Called for every single change, so the container can receive the same id and
                    // collection many times in one batch.
                    deferredChangeEventing.Add(id, this);
                }
            });
        }

        /// <summary>
        /// Removes the given association link from the collection.
        /// </summary>
        /// <param name="deleteMe">The association link to remove.</param>
        /// <returns>True if the association link was successfully removed, false otherwise.</returns>
        public bool Remove(IAssociationLink deleteMe)
        {
            return Remove(deleteMe?.Id);
        }

        private bool Remove(IIdObject associationId)
        {
            bool removedItem = false;
            if (this.bidirectionalAssociations.ContainsKey(associationId))
            {
                // The stored instance, not the caller's, goes into the delete event.
                var serviceObject = this.bidirectionalAssociations[associationId];
                removedItem = this.bidirectionalAssociations.Remove(associationId);
                if (removedItem)
                {
                    itemsForDeferredDeleteEventing.Add(serviceObject);
                    deferredChangeEventing.Add(id, this);
                }
            }

            return removedItem;
        }

        private void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            this.CollectionChanged?.Invoke(this, e);
        }
    }
}

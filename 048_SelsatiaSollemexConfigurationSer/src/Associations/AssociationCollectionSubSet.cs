/*
 * Keeps, for one source object, the objects on the other side of each link in a main association
 * collection, stored by link id, and follows the main collection's add, remove and reset
 * notifications. The constructor fills the subset from a copy of the main collection using one
 * repository. It then subscribes to the main collection and discards the events buffered by that
 * fill. Add and Remove do not raise CollectionChanged themselves: they record the change in a
 * local buffer and register this subset in the shared deferred buffer, and
 * RaiseBufferedDeferredChangeEvents replays it later. Clear raises Reset at once.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Cache;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Associations;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Associations
{
    /// <summary>
    ///     This is a subset of a MainAssociationCollection, that holds all association objects, that are associated with given
    ///     source Object.
    ///     The reference to the MainAssociationCollection is needed for events to stay in sync
    /// </summary>
    /// <typeparam name="T">The Type of the Association Object, e.g.: IfcControllerTypeModel</typeparam>
    public class AssociationCollectionSubSet<T> : IObservableCollection<T>, IAssociationCollectionSubSet,
        IWeakEventListenerHost, INotifyChangedEventDeferred
        where T : class, IServiceObject
    {
        /// <summary>
        /// Keyed by association link id, not by the associated object, so two links to the same
        /// object give two entries.
        /// </summary>
        private readonly IDictionary<IIdObject, T> associatedObjects = new Dictionary<IIdObject, T>();
        /// <summary>
        /// Shared buffer that this subset registers itself in, under id, whenever it records a
        /// pending change.
        /// </summary>
        private readonly IDeferredEventContainer deferredChangeEventing;
        /// <summary>
        /// Local add and remove notifications waiting for RaiseBufferedDeferredChangeEvents.
        /// </summary>
        private readonly DeferredEventContainer<T> deferredEventContainer = new DeferredEventContainer<T>();
        private readonly IIdObject id;
        private readonly IIdObject sourceId;
        private readonly IRepositoryFactory repositoryFactory;

        public AssociationCollectionSubSet(IAssociationModelCollection mainCollection, IIdObject sourceId,
            IRepositoryFactory repositoryFactory, IDeferredEventContainer deferredEventBuffer)
        {
            // Main collection id "M1" and source id "S7" give the subset id "M1.S7".
            id = new SubSetIdObject(sourceId.Id, mainCollection.ServiceObjectId);
            deferredChangeEventing = deferredEventBuffer;
            WeakEventListenerCollection = new WeakEventListenerCollection();
            this.sourceId = sourceId;
            this.repositoryFactory = repositoryFactory;
            using (IRepository repository = this.repositoryFactory.CreateRepository())
            {
                foreach (IAssociationLink mainCollectionAssociationLink in mainCollection.ToList())
                    Add(mainCollectionAssociationLink, repository);
            }

            var observer = new CollectionObserverFactory();
            observer.Observe(mainCollection)
                .OnChangeDo(HandleMainCollectionChange)
                .Register(this);
            // Drops the add events buffered by the initial fill, so listeners only hear of later
            // changes.
            deferredEventContainer.Clear();
        }

        public WeakEventListenerCollection WeakEventListenerCollection { get; }

        public void Add(IAssociationLink item, IRepository repository)
        {
            // Null links and links already held are ignored, so a repeated add notification does
            // not duplicate an entry.
            if (item != null && !associatedObjects.ContainsKey(item.Id))
            {
                // A null result leaves the subset unchanged and buffers no event.
                T associatedObject = item.GetOtherAssociation<T>(sourceId, repository);
                if (associatedObject != null)
                {
                    associatedObjects.Add(item.Id, associatedObject);
                    deferredEventContainer.RegisterAdd(associatedObject);
                    // Every buffered change registers the same id, so the shared buffer is told
                    // which subset has pending events.
                    deferredChangeEventing.Add(id, this);
                }
            }
        }

        /// <summary>
        /// An unknown link returns false and buffers nothing.
        /// </summary>
        public bool Remove(IAssociationLink item)
        {
            T removedObject = null;
            bool success = false;
            if (associatedObjects.ContainsKey(item.Id))
            {
                removedObject = associatedObjects[item.Id];
                success = associatedObjects.Remove(item.Id);
                if (success)
                {
                    deferredEventContainer.RegisterRemove(removedObject);
                    deferredChangeEventing.Add(id, this);
                }
            }

            return success;
        }

        /// <summary>
        /// Unlike Clear, this keeps buffered events and raises nothing.
        /// </summary>
        public void ClearWithoutNotification()
        {
            associatedObjects.Clear();
        }

        /// <summary>
        /// Pending adds and removes are discarded because the Reset raised here replaces them.
        /// </summary>
        public void Clear()
        {
            associatedObjects.Clear();
            deferredEventContainer.Clear();
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        /// <summary>
        /// Enumerates the associated objects, not the links they are keyed by.
        /// </summary>
        public IEnumerator<T> GetEnumerator()
        {
            return associatedObjects.Values.GetEnumerator();
        }

        public void RaiseBufferedDeferredChangeEvents()
        {
            deferredEventContainer.RaiseEvents(OnCollectionChanged);
        }

        public void ClearBufferedDeferredChangeEvents()
        {
            deferredEventContainer.Clear();
        }

        public bool HasChanges()
        {
            return deferredEventContainer.AnyEvents();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        private void HandleMainCollectionChange(NotifyCollectionChangedEventArgs obj)
        {
            switch (obj.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    using (IRepository repository = repositoryFactory.CreateRepository())
                    {
                        // One repository serves every link in the notification.
                        foreach (var newIAssociationLink in obj.NewItems.OfType<IAssociationLink>())
                            Add(newIAssociationLink, repository);
                    }

                    break;
                case NotifyCollectionChangedAction.Remove:
                    obj.OldItems.OfType<IAssociationLink>().ForEach(item =>
                    {
                        Remove(item);
                    });
                    break;
                case NotifyCollectionChangedAction.Reset:
                    Clear();
                    break;
                // Replace and Move notifications leave the subset unchanged.
                case NotifyCollectionChangedAction.Replace:
                case NotifyCollectionChangedAction.Move:
                    break;
            }
        }

        private void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            CollectionChanged?.Invoke(this, e);
        }
    }
}

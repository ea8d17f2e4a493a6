/*
 * Keeps fully loaded association collections and per-source views of them. A main collection is
 * loaded once from the service, through the link's main collection Uri and the link collection
 * factory, and cached by the link's string id, while subset views are cached by the link's Uri.
 * Each subset holds the objects at the far end of every link in its main collection that touches a
 * given source. An observer keeps the subset in step as links are added to or removed from the
 * main collection.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Associations;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using log4net;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Associations
{
    public class FullLoadedCollectionRepository : AssociationCollectionRepositoryBase, IAssociationCollectionRepository, IAssociationCollectionRepositoryFacade
    {
        private readonly IWeakCollectionChangeEventManagerProvider weakCollectionChangeEventManager;

        public FullLoadedCollectionRepository(ICurrentSelectedServiceProvider currentSelectedServiceProvider, 
            IAssociationLinkCollectionFactory associationLinkCollectionFactory, 
            IWeakCollectionChangeEventManagerProvider weakCollectionChangeEventManager, 
            IDictionary<string,IAssociationModelCollection> mainCollection) : base(currentSelectedServiceProvider, associationLinkCollectionFactory, mainCollection)
        {
            this.weakCollectionChangeEventManager = weakCollectionChangeEventManager;
        }

        /// <summary>
        /// The cache key is the link's Uri alone, so a later call for the same link returns the
        /// subset built for the sourceId given first, whatever sourceId it passes.
        /// </summary>
        public IServiceObjectReadOnlyCollection GetOrAddAssociationCollectionSubSet(IAtomAssociationLinkBase associationLink, IIdObject sourceId)
        {
            if (SubSetCache.ContainsKey(associationLink.Id.Uri))
            {
                return SubSetCache[associationLink.Id.Uri] as IServiceObjectReadOnlyCollection;
            }

            // Loads and caches the main collection if needed before the subset is built, because
            // the subset's observer fills itself from that collection's current contents.
            var mainCollection = GetOrAddMainAssociationCollection(associationLink);
            IServiceObjectCollection subSet = new AssociationCollectionSubSet(associationLink.Id, mainCollection, sourceId, weakCollectionChangeEventManager);

            SubSetCache.Add(associationLink.Id.Uri, subSet);
            return subSet;
        }


        /// <summary>
        /// Reads the main collection already cached under the link's string id without loading it,
        /// and filters lazily: the Where runs at enumeration time, so links added later are seen,
        /// and each test resolves the far end through the object cache.
        /// </summary>
        public IEnumerable<IAssociationLink> GetMatchingAssociationLinks(IAtomAssociationLinkBase associationLink, IIdObject sourceId)
        {
            var mainCollection = CachedMainCollection[associationLink.Id.Id];
            if (mainCollection != null)
            {
                return mainCollection.Where(al => al.IsAssociatedWith(sourceId));
            }

            return null;
        }

        /// <summary>
        /// Like GetMatchingAssociationLinks, reads only an already cached main collection and lets
        /// it pick the links matching the unidirectional link.
        /// </summary>
        public IEnumerable<IAssociationLink> GetBidirectionalAssociationLink(IUnidirectionalAtomAssociationLink unidirectionalAtomAssociationLink)
        {
            var mainCollection = CachedMainCollection[unidirectionalAtomAssociationLink.Id.Id];
            return mainCollection.GetMatching(unidirectionalAtomAssociationLink);
        }

        /// <summary>
        /// Unlike the private overload, creates an empty collection without reading from the
        /// service; collectionUri is not used here.
        /// </summary>
        protected override IAssociationModelCollection GetOrAddMainAssociationCollection(string uid, Uri collectionUri = null)
        {
            if (CachedMainCollection.ContainsKey(uid))
            {
                return CachedMainCollection[uid];
            }

            var mainCollection = new AssociationModelCollection(uid);
            CachedMainCollection.Add(uid, mainCollection);

            return mainCollection;
        }

        private IAssociationModelCollection GetOrAddMainAssociationCollection(IAtomAssociationLinkBase associationLink)
        {
            if (CachedMainCollection.ContainsKey(associationLink.Id.Id))
            {
                return CachedMainCollection[associationLink.Id.Id];
            }

            var mainCollection = new AssociationModelCollection(associationLink.Id.Id);
            // Loading happens before the collection is cached, so if the read or the factory
            // throws, nothing is stored and the next call tries again.
            LoadFromService(associationLink, mainCollection);
            CachedMainCollection.Add(associationLink.Id.Id, mainCollection);

            return mainCollection;
        }

        /// <summary>
        /// Reads the link collection at the link's main collection Uri, turns the response into
        /// association links with the factory and appends them all to the given collection.
        /// </summary>
        private void LoadFromService(IAtomAssociationLinkBase associationLink, IAssociationModelCollection mainCollection)
        {
            var routingUri = associationLink.MainCollectionUri;
            var loadLinkCollectionResponse = CurrentSelectedServiceProvider.Read(routingUri);
            var associationCollection = AssociationLinkCollectionFactory.Create(loadLinkCollectionResponse);
            mainCollection.AddRange(associationCollection);
        }

        /// <summary>
        /// Dictionary-backed collection of service objects keyed by id, filled and emptied by its
        /// MainAssociationObserver rather than by callers directly, raising CollectionChanged only
        /// for changes that actually happen.
        /// </summary>
        public class AssociationCollectionSubSet : IServiceObjectCollection
        {
            private readonly IDictionary<IIdObject, IServiceObject> associatedObjects = new Dictionary<IIdObject, IServiceObject>();

            private readonly IIdObject id;

            private IAssociationModelCollection mainCollection;

            private ICollectionObserver mainAssociationObserver;

            public AssociationCollectionSubSet(IIdObject subSetId, IAssociationModelCollection mainCollection, IIdObject sourceId, IWeakCollectionChangeEventManagerProvider weakCollectionChangeEventManagerProvider)
            {
                this.mainCollection = mainCollection;
                id = subSetId;
                // The observer adds the current links' far ends while it is built, before any
                // handler can attach to CollectionChanged, so that initial fill raises events no
                // handler receives.
                MainAssociationObserver observer = new MainAssociationObserver(mainCollection, this, weakCollectionChangeEventManagerProvider, sourceId);

                SetObserver(observer);
            }

            public IIdObject Id => id;

            public IServiceObject this[IIdObject id] => associatedObjects[id];

            public int Count => associatedObjects.Count;

            public bool IsReadOnly => associatedObjects.IsReadOnly;

            public event NotifyCollectionChangedEventHandler CollectionChanged;

            /// <summary>
            /// Null items, which come from links not touching the source, and items whose id is
            /// already present are ignored without an event.
            /// </summary>
            public void Add(IServiceObject item)
            {
                if (item != null && !associatedObjects.ContainsKey(item.Id))
                {
                    associatedObjects.Add(item.Id, item);
                    OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, new List<IServiceObject>{ item }));
                }
            }

            /// <summary>
            /// Raises Reset even when the collection was already empty.
            /// </summary>
            public void Clear()
            {
                associatedObjects.Clear();
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }

            public bool Contains(IServiceObject item)
            {
                return item != null && associatedObjects.ContainsKey(item.Id);
            }

            public void CopyTo(IServiceObject[] array, int arrayIndex)
            {
                associatedObjects.Values.CopyTo(array, arrayIndex);
            }

            public IEnumerator<IServiceObject> GetEnumerator()
            {
                return associatedObjects.Values.GetEnumerator();
            }

            /// <summary>
            /// Raises Remove only when an item with that id was present; null returns false.
            /// </summary>
            public bool Remove(IServiceObject item)
            {
                bool removed = false;
                if (item != null)
                {
                    removed = associatedObjects.Remove(item.Id);
                    if (removed)
                    {
                        OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, new List<IServiceObject> { item }));
                    }
                }

                return removed;
            }

            public void SetObserver(ICollectionObserver observer)
            {
                mainAssociationObserver = observer;    
            }

            /// <summary>
            /// Delegates to the observer, which the constructor always sets.
            /// </summary>
            public void Unregister()
            {
                mainAssociationObserver.Unregister();
            }

            IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

            private void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
            {
                NotifyCollectionChangedEventHandler handler = CollectionChanged;
                if (handler != null)
                {
                    handler(this, e);
                }
            }

            /// <summary>
            /// Translates link changes in the main collection into object changes in the subset:
            /// each link becomes the object at its far end from sourceId, or null when the link
            /// does not touch that source.
            /// </summary>
            private class MainAssociationObserver : CollectionObserverBase<IAssociationLink, IServiceObject>
            {
                private readonly IIdObject sourceId;

                public MainAssociationObserver(IObservableCollection publisher, ICollection<IServiceObject> subscriber, IWeakCollectionChangeEventManagerProvider weakCollectionChangeEventManagerProvider, IIdObject sourceId) : base(publisher, subscriber, weakCollectionChangeEventManagerProvider)
                {
                    this.sourceId = sourceId;
                    // The base constructor runs first; this loop then adds the far ends of links
                    // already in the main collection.
                    foreach (IAssociationLink associationLink in (IEnumerable)publisher)
                    {
                        Add(associationLink);
                    }
                }

                protected override void Add(IAssociationLink newObject)
                {
                    var addObject = newObject.GetOtherAssociation(sourceId);
                    Subscriber.Add(addObject);
                }

                /// <summary>
                /// A link that does not touch the source yields null, which the subset's Remove
                /// ignores.
                /// </summary>
                protected override void Remove(IAssociationLink oldItem)
                {
                    var removeObject = oldItem.GetOtherAssociation(sourceId);
                    Subscriber.Remove(removeObject);
                }
            }

        }
    }
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Associations;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Model;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Cache
{
    /// <summary>
    /// Turns the Atom entries of the service into cached models: creates them through the parser
    /// of their category, updates them in place, and removes them with everything below them.
    /// Collection changes are queued in the deferred event container and raised by the cache.
    /// </summary>
    public class EntityHandler : IEntityHandler
    {
        private readonly IParserRegistration parserRegistration;
        private readonly IModelRepository modelRepository;
        private readonly IModelCollectionRepository modelCollectionRepository;
        private readonly IDataModelHierarchy dataModelHierarchy;
        private readonly ICurrentSelectedServiceProvider serviceProvider;
        private readonly Lazy<IAssociationCollectionRepository> associationCollectionRepository;
        private readonly IDeferredEventContainer deferredEventContainer;

        public EntityHandler(IParserRegistration parserRegistration,
                             IModelRepository modelRepository,
                             IModelCollectionRepository modelCollectionRepository,
                             IDataModelHierarchy dataModelHierarchy,
                             ICurrentSelectedServiceProvider serviceProvider,
                             Lazy<IAssociationCollectionRepository> associationCollectionRepository,
                             IDeferredEventContainer deferredEventContainer)
        {
            this.parserRegistration = parserRegistration;
            this.modelRepository = modelRepository;
            this.modelCollectionRepository = modelCollectionRepository;
            this.dataModelHierarchy = dataModelHierarchy;
            this.serviceProvider = serviceProvider;
            this.associationCollectionRepository = associationCollectionRepository;
            this.deferredEventContainer = deferredEventContainer;
        }

        /// <summary>
        /// A model already cached is returned as it is; otherwise the parser of the entry's
        /// category creates it, and it is cached and queued as added to the target collection.
        /// </summary>
        public IServiceObject Create(SimpleSyndicationItem syndicationItem, IServiceObjectCollection targetCollection = null)
        {
            var cached = this.modelRepository.GetCachedModel(syndicationItem.Id);
            if (cached != null)
            {
                return cached;
            }

            var parser = this.parserRegistration.GetSuitableParser(syndicationItem.Category, syndicationItem.Content);
            var model = parser?.Create(syndicationItem);
            if (model == null)
            {
                return null;
            }

            this.modelRepository.Add(model);
            this.dataModelHierarchy.AddUris(model.Id, syndicationItem);
            this.associationCollectionRepository.Value.AddToAssociationCollectionSubSet(model, this.dataModelHierarchy.GetAllAssociations(model.Id));
            if (targetCollection != null && targetCollection[model.Id] == null)
            {
                targetCollection.Add(model);
                this.deferredEventContainer.Add(targetCollection.Id, targetCollection);
            }

            return model;
        }

        /// <summary>
        /// Reads the entry from the service; null when the service does not answer it.
        /// </summary>
        public IServiceObject Create(IIdObject idObject, IServiceObjectCollection targetCollection = null)
        {
            var syndicationItem = this.ReadEntry(idObject.UriString);
            return syndicationItem == null ? null : this.Create(syndicationItem, targetCollection);
        }

        /// <summary>
        /// A cached model is parsed again when the event is forced or carries another etag, then its
        /// properties and its buffered changes are raised; an uncached one is created.
        /// </summary>
        public void Update(IServiceChangeUpdateEvent updateEvent, IServiceObjectCollection targetCollection = null)
        {
            var model = this.modelRepository.GetCachedModel(updateEvent.ServiceObjectId);
            if (model == null)
            {
                this.Create(updateEvent.ServiceObjectId, targetCollection);
                return;
            }

            if (!updateEvent.ForceUpdate && model is ModelBase modelBase && modelBase.Etag != null && modelBase.Etag == updateEvent.Etag)
            {
                return;
            }

            var syndicationItem = this.ReadEntry(updateEvent.ServiceObjectId.UriString);
            var parser = syndicationItem == null ? null : this.parserRegistration.GetSuitableParser(syndicationItem.Category, syndicationItem.Content);
            if (parser != null)
            {
                parser.UpdateWithoutNotifcation(model, syndicationItem);
                this.dataModelHierarchy.AddUris(model.Id, syndicationItem);
                parser.NotifyProperties(model);
                (model as INotifyChangedEventDeferred)?.RaiseBufferedDeferredChangeEvents();
            }
        }

        /// <summary>
        /// Removes the entity, every cached entity below it and the collections under its uri.
        /// </summary>
        public void DeleteTraverseChildren(IIdObject entityIdObject)
        {
            var children = this.modelRepository.GetAll().Where(serviceObject => serviceObject.Id.HasParent(entityIdObject)).ToList();
            foreach (var child in children)
            {
                this.Delete(child.Id);
            }

            this.Delete(entityIdObject);
        }

        /// <summary>
        /// Reads the collection again and refills the target collection with its entries.
        /// </summary>
        public void Reset(string uri, IServiceObjectReadOnlyCollection targetCollection)
        {
            var response = this.serviceProvider.Read(uri);
            if (!response.IsValid)
            {
                return;
            }

            SimpleSyndicationFeed feed;
            using (var reader = response.DataResponse.CreateReader())
            {
                feed = SyndicationHandler.CreateSyndicationFeed(reader);
            }

            targetCollection.ClearWithoutNotification();
            var collection = targetCollection as IServiceObjectCollection;
            foreach (var item in feed.Entries)
            {
                var model = this.modelRepository.GetCachedModel(item.Id) ?? this.Create(item);
                if (model != null && collection != null)
                {
                    collection.Add(model);
                }
            }

            if (collection != null)
            {
                this.deferredEventContainer.Add(collection.Id, collection);
            }
        }

        /// <summary>
        /// The cached models of the given child collection of the parent.
        /// </summary>
        public IEnumerable<IServiceObject> GetModels(IServiceObject parent, QualifiedName childCollection)
        {
            var collectionUri = IdObject.GetChildCollectionUri(parent.Id.UriString, childCollection);
            return this.modelRepository.GetAll().Where(serviceObject => string.Equals(serviceObject.Id.GetParentCollection(), collectionUri, StringComparison.OrdinalIgnoreCase));
        }

        private SimpleSyndicationItem ReadEntry(string uri)
        {
            IServiceResponse response;
            try
            {
                response = this.serviceProvider.Read(uri);
            }
            catch (System.Xml.XmlException)
            {
                // A file's address answers with the file's content, which need not be XML and is no entry (the cache holds
                // the files its collections list).
                return null;
            }

            if (!response.IsValid || response.DataResponse == null || response.DataResponse.Name.LocalName != "entry")
            {
                return null;
            }

            using (var reader = response.DataResponse.CreateReader())
            {
                return SyndicationHandler.CreateEntry(reader);
            }
        }

        private void Delete(IIdObject entityId)
        {
            var model = this.modelRepository.GetCachedModel(entityId);
            if (model != null)
            {
                this.associationCollectionRepository.Value.Remove(model, this.dataModelHierarchy.GetAllAssociations(entityId));
                this.modelCollectionRepository.RemoveServiceObjectFromCollection(model);
                var owner = this.modelCollectionRepository.GetCachedModelCollection(entityId.GetParentCollection()) as IServiceObjectCollection;
                if (owner != null)
                {
                    this.deferredEventContainer.Add(owner.Id, owner);
                }
            }

            this.modelRepository.Remove(entityId);
            this.dataModelHierarchy.Remove(entityId);
            foreach (var collectionUri in this.dataModelHierarchy.GetAllChildCollections(entityId).ToList())
            {
                var collection = this.modelCollectionRepository.GetCachedModelCollection(collectionUri);
                if (collection != null)
                {
                    this.modelCollectionRepository.RemoveCollection(collection);
                }
            }
        }

        /// <summary>
        /// The collections whose changes wait to be raised, each once, in the order they were
        /// first added. An entry handed out by the indexer leaves the container when it is raised.
        /// </summary>
        public class DeferredChangeEventing : IDeferredEventContainer
        {
            private readonly List<KeyValuePair<IIdObject, INotifyChangedEventDeferred>> entries = new List<KeyValuePair<IIdObject, INotifyChangedEventDeferred>>();

            public INotifyChangedEventDeferred this[int index]
            {
                get
                {
                    lock (this.entries)
                    {
                        return new RaisingEntry(this, this.entries[index]);
                    }
                }
            }

            public void Add(IIdObject id, INotifyChangedEventDeferred deferredEventContainer)
            {
                lock (this.entries)
                {
                    if (!this.entries.Any(entry => Equals(entry.Key, id) && ReferenceEquals(entry.Value, deferredEventContainer)))
                    {
                        this.entries.Add(new KeyValuePair<IIdObject, INotifyChangedEventDeferred>(id, deferredEventContainer));
                    }
                }
            }

            public void Clear()
            {
                lock (this.entries)
                {
                    this.entries.Clear();
                }
            }

            public IEnumerator<INotifyChangedEventDeferred> GetEnumerator()
            {
                lock (this.entries)
                {
                    return this.entries.Select(entry => entry.Value).ToList().GetEnumerator();
                }
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return this.GetEnumerator();
            }

            private void Remove(KeyValuePair<IIdObject, INotifyChangedEventDeferred> entry)
            {
                lock (this.entries)
                {
                    this.entries.Remove(entry);
                }
            }

            private class RaisingEntry : INotifyChangedEventDeferred
            {
                private readonly DeferredChangeEventing owner;
                private readonly KeyValuePair<IIdObject, INotifyChangedEventDeferred> entry;

                public RaisingEntry(DeferredChangeEventing owner, KeyValuePair<IIdObject, INotifyChangedEventDeferred> entry)
                {
                    this.owner = owner;
                    this.entry = entry;
                }

                public void RaiseBufferedDeferredChangeEvents()
                {
                    this.owner.Remove(this.entry);
                    this.entry.Value.RaiseBufferedDeferredChangeEvents();
                }

                public void ClearBufferedDeferredChangeEvents()
                {
                    this.entry.Value.ClearBufferedDeferredChangeEvents();
                }

                public bool HasChanges()
                {
                    return this.entry.Value.HasChanges();
                }
            }
        }
    }
}

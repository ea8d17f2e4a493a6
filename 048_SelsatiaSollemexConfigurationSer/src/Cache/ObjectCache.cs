using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.ServiceModel.Syndication;

using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Exceptions;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Model;
using Selsatia.Sollemex.Universal.Types;

using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.AssociationsModels;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Associations;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Cache;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Model;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.ServiceEventHandling;
using Selsatia.Sollemex.ConfigurationServiceClient.Model;
using Selsatia.Sollemex.ConfigurationServiceClient.Parser;
using Selsatia.Sollemex.ConfigurationServiceClient.ServiceEventHandling;

using log4net;

using Prism.Events;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Cache
{
    /// <summary>
    /// Implementation of <see cref="IObjectCache"/> to hold application wide used and unchangeable objects.
    /// </summary>
    public class ObjectCache : IObjectCache, IObjectCacheFacade
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(ObjectCache));

        private readonly IGenericAssociationCollectionRepository associationCollectionRepository;
        private readonly IDataModelHierarchy dataModelHierarchy;
        private readonly IModelCollectionRepository modelCollectionRepository;
        private readonly Lazy<IModelRepository> modelRepository;
        private readonly IEntityHandler entityHandler;
        private readonly IEventAggregator eventAggregator;
        private readonly IServiceChangeEventFactory serviceChangeEventFactory;
        private readonly ICurrentSelectedServiceProvider serviceProvider;
        private readonly Func<IServiceObjectRegistrationBuffering> serviceObjectRegistrationBufferingCreator;
        private readonly IDeferredEventContainer deferredCollectionChangeEventing;
        private readonly object repositoryLock = new();
        private readonly object getModelCollectionLock = new();
        /// <summary>
        /// Event ids already applied. Duplicates in later batches are skipped; the set is emptied
        /// only by Reset, so it grows with every handled event until then.
        /// </summary>
        private readonly HashSet<string> processedEvents = new HashSet<string>();

        /// <summary>
        /// Initializes a new instance of the <see cref="ObjectCache" /> class.
        /// </summary>
        /// <param name="associationCollectionRepository">The association collection repository.</param>
        /// <param name="serviceProvider"></param>
        /// <param name="serviceChangeEventFactory"></param>
        /// <param name="modelCollectionRepository"></param>
        /// <param name="modelRepository">The model repository.</param>
        /// <param name="entityHandler">The entity handler.</param>
        /// <param name="eventAggregator"></param>
        /// <param name="dataModelHierarchy"></param>
        /// <param name="serviceObjectRegistrationBufferingCreator"></param>
        public ObjectCache(IGenericAssociationCollectionRepository associationCollectionRepository,
                           ICurrentSelectedServiceProvider serviceProvider,
                           IServiceChangeEventFactory serviceChangeEventFactory,
                           IModelCollectionRepository modelCollectionRepository,
                           Lazy<IModelRepository> modelRepository,
                           IEntityHandler entityHandler,
                           IEventAggregator eventAggregator,
                           IDataModelHierarchy dataModelHierarchy,
                           Func<IServiceObjectRegistrationBuffering> serviceObjectRegistrationBufferingCreator,
                           IDeferredEventContainer collectionChangeEventBuffer)
        {
            this.deferredCollectionChangeEventing = collectionChangeEventBuffer;
            this.dataModelHierarchy = dataModelHierarchy;
            this.serviceObjectRegistrationBufferingCreator = serviceObjectRegistrationBufferingCreator;
            this.eventAggregator = eventAggregator;
            this.serviceProvider = serviceProvider;
            this.associationCollectionRepository = associationCollectionRepository;
            this.modelCollectionRepository = modelCollectionRepository;
            this.serviceChangeEventFactory = serviceChangeEventFactory;
            this.modelRepository = modelRepository;
            this.entityHandler = entityHandler;
            if(eventAggregator is not null)
            {
                // A closed project discards buffered collection change notifications, so they are
                // not raised against the next project's data.
                eventAggregator.GetEvent<ClosedProjectEvent>()?.Subscribe(_ => deferredCollectionChangeEventing?.Clear());
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is read only.
        /// </summary>
        /// <remarks>If object cache is read only, updates caused by service events are not executed.</remarks>
        public bool IsReadOnly { get; set; }

        private IAssociationCollectionRepository AssociationCollectionRepository
        {
            get { return this.associationCollectionRepository; }
        }

        #region IObjectCache Members

        /// <summary>
        /// Executes the service request response and syncronises the data structure.
        /// </summary>
        /// <param name="serviceChangeResponse">The service change response.</param>
        public void ExecuteServiceRequest(IServiceResponse serviceChangeResponse)
        {
            // Invalid responses and a read-only cache leave the cache untouched; nothing is
            // reported to the caller.
            if(serviceChangeResponse.IsValid && !this.IsReadOnly)
            {
                var serviceChangeEvents = this.serviceChangeEventFactory.Create(serviceChangeResponse.DataResponse);
                this.HandleServiceChangeEvent(serviceChangeEvents);
            }
        }

        /// <summary>
        /// Gets the uri list of an association collection of a parent model element.
        /// e.g. for Datapoint Association to the parent element, Datapointview id for the model element datapoint must be provided .
        /// </summary>
        /// <remarks>The initialization (load) of the collection is implied.</remarks>
        /// <typeparam name="T"></typeparam>
        /// <param name="serviceObject">The service object.</param>
        /// <param name="qualifiedName">Name of the qualified.</param>
        /// <returns></returns>
        public IObservableCollection<T> GetAssociationCollection<T>(IServiceObject serviceObject,
                                                                    QualifiedName qualifiedName) where T : class, IServiceObject
        {
            var association = this.GetAssociation(serviceObject, qualifiedName);
            // Null when the data model hierarchy knows no association for this object and name.
            if(association != null)
            {
                return this.associationCollectionRepository.GetOrAddAssociationCollectionSubSet<T>(association, serviceObject.Id);
            }
            return null;
        }

        /// <summary>
        /// Gets the bidirectional associationLink if the UnidirectionalModelAssociation has no unidirectional Link.
        /// </summary>
        /// <param name="unidirectionalAtomAssociationLink"></param>
        /// <returns></returns>
        public IEnumerable<IAssociationLink> GetBidirectionalAssociationLink(IUnidirectionalAtomAssociationLink unidirectionalAtomAssociationLink)
        {
            return this.AssociationCollectionRepository.GetBidirectionalAssociationLink(unidirectionalAtomAssociationLink);
        }

        /// <summary>        
        /// Gets all matching associations to the provided source by a given UnidirectionalAtomAssociationLink.
        /// </summary>
        /// <param name="associationLink"></param>
        /// <param name="sourceId"></param>
        /// <returns></returns>
        public IEnumerable<IAssociationLink> GetMatchingAssociationLinks(IAtomAssociationLinkBase associationLink,
                                                                         IIdObject sourceId)
        {
            return this.AssociationCollectionRepository.GetMatchingAssociationLinks(associationLink, sourceId);
        }       

        /// <summary>
        /// Gets all matching association to the provided source by the qualifiedName.
        /// Determines the UnidirectionalAssociationLink and returns all matching Associations.
        /// </summary>        
        /// <param name="sourceId"></param>
        /// <param name="qualifiedName"></param>
        /// <returns></returns>
        public IEnumerable<IAssociationLink> GetMatchingAssociationLinks(IIdObject sourceId,
                                                                                   QualifiedName qualifiedName)
        {
            var associationLink = this.dataModelHierarchy.GetAssociation(sourceId, qualifiedName);
            return this.GetMatchingAssociationLinks(associationLink, sourceId);
        }

        /// <summary>
        /// Gets the model element by Id. E.g. for id.ParentIdObject.E pass the id.
        /// If the model element is not added to the object store the first time, it will get initialized (load).
        /// </summary>
        /// <param name="idObject"></param>
        /// <returns></returns>
        public IServiceObject GetModel(IIdObject idObject)
        {
            // A miss creates the entity through the entity handler with no owning collection, so
            // the first call loads the model.
            return this.modelRepository.Value.GetCachedModel(idObject) ??
                   this.entityHandler.Create(idObject, null);
        }

        /// <summary>
        /// Gets the model element by Id from cashe. Returns null if the element is not cashed.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public IServiceObject GetCachedModel(string id)
        {
            return this.modelRepository.Value.GetCachedModel(id);
        }

        /// <summary>
        /// Gets the model element given by the type.
        /// Returns null if the requested type does not match to the id.
        /// If the model element is not added to the object store the first time, it will get initialized (load).
        /// </summary>
        /// <typeparam name="TModel">The type of the model.</typeparam>
        /// <param name="idObject">The id.</param>
        /// <returns></returns>
        public TModel GetModel<TModel>(IIdObject idObject) where TModel : class
        {
            return this.GetModel(idObject) as TModel;
        }

        /// <summary>
        /// Gets the model element collection, by containerId.
        /// If the model collection is not added to the object store the first time, it will get initialized (load).
        /// </summary>
        /// <param name="uri">The collection uri.</param>
        /// <returns>
        /// A <see cref="ReadOnlyCollection{IServiceObject}"/>
        /// </returns>
        public IServiceObjectReadOnlyCollection GetModelCollection(string uri)
        {
            // A null uri yields null rather than an error; callers must handle a null collection.
            if(uri == null)
            {
                return null;
            }
            // The lock keeps two callers from both missing the cache and each reading and adding
            // the same uri.
            lock(this.getModelCollectionLock)
            {
                var cachedCollection = this.modelCollectionRepository.GetCachedModelCollection(uri);
                if(cachedCollection == null)
                {
                    var response = this.serviceProvider.Read(uri);
                    // An invalid response is not cached and returns null, so the next call for
                    // this uri tries the service again.
                    if(response.IsValid)
                    {
                        using(var reader = response.DataResponse.CreateReader())
                        {
                            var syndicationFeed = SyndicationHandler.CreateSyndicationFeed(reader);
                            var items = this.GetModels(syndicationFeed);
                            // GetModels is lazy; the ModelCollection enumerates it here, while the
                            // reader is still open.
                            cachedCollection = new ModelCollection(syndicationFeed.Id, items);
                            this.modelCollectionRepository.AddModelCollection(uri, cachedCollection);
                        }
                    }
                }
                return cachedCollection;
            }
        }

        /// <summary>
        /// Gets the model element collection, by containerId.
        /// If the model collection is not added to the object store the first time, it will get initialized (load).
        /// </summary>
        /// <typeparam name="TServiceObjectType"></typeparam>
        /// <param name="uri">The collection uri.</param>
        /// <returns>
        /// A <see cref="ReadOnlyCollection{TServiceObjectType}"/>
        /// </returns>
        public IEnumerable<TServiceObjectType> GetModelCollection<TServiceObjectType>(string uri)
        {
            var modelCollection = this.GetModelCollection(uri);
            // Keeps only items of the requested type; null when the untyped lookup returned null.
            return modelCollection?.OfType<TServiceObjectType>();
        }

        /// <summary>
        /// HandleServiceSyndicationItems service syndication items to the client, which creates update or delete events.
        /// </summary>
        /// <param name="serviceChangeEventCollection">The service syndicationItems.</param>
        public void HandleServiceChangeEvent(IEnumerable<IServiceChangeEvent> serviceChangeEventCollection)
        {
            // Events are collected and sorted first, then applied inside a buffering scope, so
            // registrations and collection change notifications are raised once per batch rather
            // than per event.
            lock(this.repositoryLock)
            {
                IList<IServiceChangeEvent> unhandledEvents = new List<IServiceChangeEvent>();
                IList<string> devicesAdded = new List<string>();
                IList<string> devicesUpdated = new List<string>();
                IList<IServiceChangeEvent> associationAddEvents = new List<IServiceChangeEvent>();

                foreach(var serviceChangeEvent in serviceChangeEventCollection)
                {
                    // An event id already applied is ignored, so a repeated delivery has no
                    // effect.
                    if(!this.processedEvents.Contains(serviceChangeEvent.EventId))
                    {
                        // Association add events are held back from the sorted pass; their
                        // subtrees are reloaded after the other events.
                        if(serviceChangeEvent.CollectionType.Equals(QualifiedName.Association) && serviceChangeEvent is IServiceChangeAddEvent)
                        {
                            associationAddEvents.Add(serviceChangeEvent);
                        }
                        else
                        {
                            unhandledEvents.Add(serviceChangeEvent);
                        }

                        // Device add and update uris are recorded so that parameter events below
                        // those devices can be replaced by reloading the device subtree.
                        if(serviceChangeEvent.CollectionType.Equals(QualifiedName.Device))
                        {
                            var eventType = serviceChangeEvent;

                            if(eventType is ServiceChangeAddEvent)
                            {
                                devicesAdded.Add(serviceChangeEvent.Uri);
                            }
                            else if(eventType is ServiceChangeUpdateEvent)
                            {
                                devicesUpdated.Add(serviceChangeEvent.Uri);
                            }
                        }
                    }
                }

                // A device update only leads to a subtree reload when more than 100 pending events
                // have uris starting with that device. For example, 150 events below one device
                // cause a reload, while 20 are applied one by one.
                devicesUpdated = devicesUpdated
                    .Where(device => unhandledEvents.Count(unhandledEvent => unhandledEvent.Uri.StartsWith(device + "/")) > 100)
                    .ToList();

                using(serviceObjectRegistrationBufferingCreator())
                {
                    foreach(var serviceChangeEvent in this.SortedChangeEvents(unhandledEvents, devicesAdded, devicesUpdated))
                    {
                        // The id is recorded before handling, so an event that throws is still
                        // treated as processed on redelivery.
                        this.processedEvents.Add(serviceChangeEvent.EventId);
                        this.HandleChangeEvent(serviceChangeEvent);
                    }

                    // Added and heavily updated devices are reloaded recursively; their skipped
                    // parameter events are covered by this reload.
                    foreach(var device in devicesAdded)
                    {
                        this.CacheChildren(new IdObject(device, null));
                    }
                    foreach(var device in devicesUpdated)
                    {
                        this.CacheChildren(new IdObject(device, null));
                    }

                    associationAddEvents.ForEach(typedElement => CacheChildren(new IdObject(typedElement.Uri, null)));

                    // Each raised container is expected to remove itself from the list. An entry
                    // that stays after raising would keep this loop running forever.
                    while(this.deferredCollectionChangeEventing.Any())
                    {
                        this.deferredCollectionChangeEventing[0].RaiseBufferedDeferredChangeEvents();
                    }

                    this.deferredCollectionChangeEventing.Clear();
                }
            }
        }

        /// <summary>
        /// Resets the object store.
        /// </summary>
        public void Reset()
        {
            // The same lock as event handling, so a batch never runs against half-cleared
            // repositories. Clearing processedEvents lets ids seen before the reset be applied
            // again.
            lock(this.repositoryLock)
            {
                this.AssociationCollectionRepository.Reset();
                this.modelCollectionRepository.Reset();
                this.modelRepository.Value.Reset();
                this.processedEvents.Clear();
            }
        }

        /// <summary>
        /// Gets the bidirectional associationLink from the AtomAssociationLinkRepository using the provided associationIdObject.
        /// </summary>
        /// <param name="associationId"><see cref="IIdObject"/> of the link to be returned.</param>
        /// <returns></returns>
        public IAssociationLink GetBidirectionalAssociationLink(IIdObject associationId)
        {
            return this.AssociationCollectionRepository.GetBidirectionalAssociationLink(associationId);
        }

        #endregion

        #region IObjectCacheFacade Members

        /// <summary>
        /// Caches all children of a given <see cref="IIdObject"/>.
        /// </summary>
        /// <param name="id">The id of the parent object.</param>
        /// <returns>Cached children</returns>
        public IList<IServiceObject> CacheChildren(IIdObject id)
        {
            // Reads the subtree with recursive=true and caches every feed in the stream. The feed
            // whose id is the parent path of this id resolves to the object itself; every other
            // feed is cached as a collection.
            Log.Debug($"Get Subtree of {id}");

            IList<IServiceObject> serviceObjectCollection = new List<IServiceObject>();

            // The uri must contain '/'. Without one, LastIndexOf returns -1 and Substring throws.
            // For "a/b/c" the result is "a/b".
            var splitted = id.UriString.Substring(0, id.UriString.LastIndexOf('/'));

            // The service read happens before the lock is taken, so a slow read does not block
            // event handling.
            var stream = this.serviceProvider.ReadAsStream(((Uri)id.Uri.AppendParameter("recursive", "true")).OriginalString);

            lock(this.repositoryLock)
            {
                foreach(var reader in stream.GetFeeds())
                {
                    var syndicationFeed = SyndicationHandler.CreateSyndicationFeed(reader);

                    if(syndicationFeed.Id.UriString.Equals(splitted))
                    {
                        serviceObjectCollection.Add(this.GetModel(id));
                    }
                    else
                    {
                        this.GetModelCollection(syndicationFeed).Foreach(serviceObjectCollection.Add);
                    }
                }
            }

            return serviceObjectCollection;
        }
        public IEnumerable<IServiceObject> GetAllServiceObjects() => modelRepository.Value.GetAll();

        #endregion

        #region Private Methods

        /// <summary>
        /// Uses a feed that is already parsed rather than reading from the service. An existing
        /// cached collection wins, and the feed's items are then ignored.
        /// </summary>
        private IServiceObjectReadOnlyCollection GetModelCollection(SimpleSyndicationFeed syndicationFeed)
        {
            var cachedCollection = this.modelCollectionRepository.GetCachedModelCollection(syndicationFeed.Id.UriString);
            if(cachedCollection == null)
            {
                var items = this.GetModels(syndicationFeed);
                cachedCollection = new ModelCollection(syndicationFeed.Id, items);
                this.modelCollectionRepository.AddModelCollection(syndicationFeed.Id.UriString, cachedCollection);
            }

            return cachedCollection;
        }

        /// <summary>
        /// Lazy: a model is looked up or created only when enumerated. Already cached models are
        /// reused, so identity is kept across collections.
        /// </summary>
        private IEnumerable<IServiceObject> GetModels(SimpleSyndicationFeed feed)
        {
            foreach(var item in feed.Entries)
            {
                var cachedModel = this.modelRepository.Value.GetCachedModel(item.Id);
                if(cachedModel != null)
                {
                    yield return cachedModel;
                }
                else
                {
                    yield return this.entityHandler.Create(item, null);
                }
            }
        }

        private IUnidirectionalAtomAssociationLink GetAssociation(IServiceObject datapointView, QualifiedName qualifiedName)
        {
            return this.dataModelHierarchy.GetAssociation(datapointView.Id, qualifiedName);
        }

        private void HandleChangeEvent(IServiceChangeEvent changeEvent)
        {
            // Association events go to the association repository, which ignores them unless that
            // collection is already cached.
            var associationEvent = changeEvent as ServiceChangeAssociationEventBase;

            if(associationEvent != null)
            {
                this.AssociationCollectionRepository.HandleAssociationEvent(changeEvent);
            }
            else
            {
                // The owning collection is the cached collection at the parent resource url. It
                // may be null when that collection was never loaded; add and update still run with
                // a null owner.
                var typedReadOnlyCollection = this.modelCollectionRepository.GetCachedModelCollection(new RestUri(changeEvent.Uri, UriKind.Relative).ParentResourceUrl) as IServiceObjectCollection;

                if(changeEvent is IServiceChangeAddEvent typedAddEvent)
                {
                    Log.DebugFormat("Add ServiceEvent received; \t Uri: {0}", changeEvent.Uri);
                    this.entityHandler.Create(typedAddEvent.ServiceObjectId, typedReadOnlyCollection);
                }
                else if(changeEvent is IServiceChangeUpdateEvent typedChangedEvent)
                {
                    // Update events from the service are applied with ForceUpdate set.
                    typedChangedEvent.ForceUpdate = true;
                    Log.DebugFormat("Update ServiceEvent received; \t Uri: {0}", changeEvent.Uri);
                    this.entityHandler.Update(typedChangedEvent, typedReadOnlyCollection);
                }
                else if(changeEvent is IServiceChangeDeleteEvent typedDeleteEvent)
                {
                    // Subscribers hear about the delete before entities are removed, while the
                    // object is still readable. An object that is not cached gets no notification,
                    // yet the delete still runs.
                    var eventArgs = new PreDeleteEntityEventArgs(this.modelRepository.Value.GetCachedModel(typedDeleteEvent.ServiceObjectId));

                    if(eventArgs.ServiceObject is not null)
                    {
                        this.eventAggregator.GetEvent<PreDeleteEntityEvent>().Publish(eventArgs);
                    }

                    Log.DebugFormat("Delete ServiceEvent received; \t Uri: {0}", changeEvent.Uri);
                    this.entityHandler.DeleteTraverseChildren(typedDeleteEvent.ServiceObjectId);
                }
                else if(changeEvent is IServiceChangeCollectionResetEvent)
                {
                    // A reset of an uncached collection does nothing, because there is nothing to
                    // refill.
                    if(typedReadOnlyCollection != null)
                    {
                        Log.DebugFormat("CollectionReset ServiceEvent received; \t Uri: {0}", changeEvent.Uri);
                        this.entityHandler.Reset(changeEvent.Uri, typedReadOnlyCollection);
                    }
                }
            }
        }

        /// <summary>
        /// CreatedBy events come first and all other events after them, each group in arrival
        /// order.
        /// </summary>
        private IEnumerable<IServiceChangeEvent> SortedChangeEvents(IEnumerable<IServiceChangeEvent> serviceChangeEvents,
                                                                    IList<string> devicesAdded,
                                                                    IList<string> devicesUpdated)
        {
            IList<IServiceChangeEvent> finalChangeEvents = new List<IServiceChangeEvent>();
            IList<IServiceChangeEvent> nonScalarEvents = new List<IServiceChangeEvent>();

            foreach(var serviceChangeEvent in serviceChangeEvents)
            {
                if(serviceChangeEvent.CollectionType.Equals(QualifiedName.CreatedBy))
                {
                    finalChangeEvents.Add(serviceChangeEvent);
                }
                else
                {
                    if(serviceChangeEvent.CollectionType.Equals(QualifiedName.Parameter))
                    {
                        // Parameter events that fall under an added device, or a device updated in
                        // bulk, are marked processed and dropped, because the device subtree
                        // reload loads their current state.
                        if(((serviceChangeEvent is ServiceChangeAddEvent) && devicesAdded.Any(device => serviceChangeEvent.Uri.StartsWith(device + "/")))
                        || ((serviceChangeEvent is ServiceChangeUpdateEvent) && devicesUpdated.Any(device => serviceChangeEvent.Uri.StartsWith(device + "/")))
                        || (serviceChangeEvent is IServiceChangeAddEvent && serviceChangeEvent.CollectionType.Equals(QualifiedName.Association)))
                        {
                            this.processedEvents.Add(serviceChangeEvent.EventId);
                            continue;
                        }
                    }
                    nonScalarEvents.Add(serviceChangeEvent);
                }
            }

            nonScalarEvents.Foreach(finalChangeEvents.Add);
            return finalChangeEvents;
        }

        #endregion
    }
}

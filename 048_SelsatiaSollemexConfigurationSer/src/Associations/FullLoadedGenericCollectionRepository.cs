/*
 * Caches main association collections by association link id, and per-source subsets by main
 * collection id and source id. GetOrAddAssociationCollectionSubSet is the entry point. It returns
 * a cached subset, or on a miss gets the main collection, reading and caching it from the service
 * if needed. It then wraps that collection in a GenericAssociationCollectionSubSet when the
 * generic factory has IAssociationModel<T> registered, otherwise in an
 * AssociationCollectionSubSet, and caches the result. Remove and AddToAssociationCollectionSubSet
 * only act on unidirectional links whose main collection is already cached. Remove takes matching
 * links out of the cached subsets, and the add path refreshes the main collection with them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Cache;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.AssociationsModels;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Associations;
using Selsatia.Sollemex.ConfigurationServiceClient.Repository;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Interfaces;
using log4net;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Associations
{
    public class FullLoadedGenericCollectionRepository : AssociationCollectionRepositoryBase,
        IGenericAssociationCollectionRepository
    {
        private static readonly ILog Log = Universal.Logging.EnUsLogManager.GetLogger(typeof(FullLoadedGenericCollectionRepository));
        private readonly IDeferredEventContainer deferredChangeEventing;
        /// <summary>
        /// Creates an empty main collection for an association id; only called on a main collection
        /// cache miss.
        /// </summary>
        private readonly Func<IIdObject, IAssociationModelCollection> createAssociationModelCollection;
        private readonly IGenericFactory genericFactory;
        private readonly IRepositoryFactory repositoryFactory;

        public FullLoadedGenericCollectionRepository(ICurrentSelectedServiceProvider currentSelectedServiceProvider,
            IAssociationLinkCollectionFactory associationLinkCollectionFactory,
            IDictionary<string, IAssociationModelCollection> mainCollection,
            Func<IIdObject, IAssociationModelCollection> createAssociationModelCollection,
            IGenericFactory genericFactory, IRepositoryFactory repositoryFactory, IDeferredEventContainer deferredEventBuffer)
            : base(currentSelectedServiceProvider, associationLinkCollectionFactory, mainCollection)
        {
            deferredChangeEventing = deferredEventBuffer;
            this.genericFactory = genericFactory;
            this.repositoryFactory = repositoryFactory;
            this.createAssociationModelCollection = createAssociationModelCollection;
        }

        /// <summary>
        /// Links that are not IUnidirectionalAtomAssociationLink are skipped, as are links whose
        /// main collection was never loaded.
        /// </summary>
        public void Remove(IServiceObject toDelete, IList<IAtomAssociationLinkBase> associations)
        {
            foreach (IUnidirectionalAtomAssociationLink atomAssociationLink in associations.OfType<IUnidirectionalAtomAssociationLink>())
            {
                if (IsAlreadyCached(atomAssociationLink))
                {
                    // Materialized once so the same matches are offered to every subset.
                    IList<IAssociationLink> foundAssociations = GetBidirectionalAssociationLink(atomAssociationLink).ToList();
                    // Every cached subset gets every match, whichever main collection it follows;
                    // a subset without the link returns false and stays unchanged.
                    if (foundAssociations.Any())
                        foreach (IAssociationCollectionSubSet subsetCollection in SubSetCache.Values.OfType<IAssociationCollectionSubSet>())
                            foreach (var iAssociationLink in foundAssociations)
                                    subsetCollection.Remove(iAssociationLink);
                }
            }
        }

        public void AddToAssociationCollectionSubSet(IServiceObject serviceObject, IList<IAtomAssociationLinkBase> associations)
        {
            foreach (IUnidirectionalAtomAssociationLink atomAssociationLink in associations.OfType<IUnidirectionalAtomAssociationLink>())
            {
                if (IsAlreadyCached(atomAssociationLink))
                {
                    // Each matching link is passed to the main collection's Refresh; the subsets
                    // are not touched here.
                    foreach (IAssociationLink foundAssociations in GetBidirectionalAssociationLink(atomAssociationLink).ToList())
                        GetCachedMainCollection(atomAssociationLink).Refresh(foundAssociations);
                }
            }
        }

        /// <summary>
        /// Searches the cached main collections in turn and returns the first link with this id, or
        /// null if none holds it.
        /// </summary>
        public IAssociationLink GetBidirectionalAssociationLink(IIdObject associationId)
        {
            foreach (IAssociationModelCollection bidirectionalAssociations in CachedMainCollection.Values)
            {
                if (bidirectionalAssociations.ContainsKey(associationId))
                    return bidirectionalAssociations[associationId];
            }

            return null;
        }

        public IEnumerable<IAssociationLink> GetMatchingAssociationLinks(IAtomAssociationLinkBase associationLink, IIdObject sourceId)
        {
            // A null entry gives null rather than an empty sequence.
            IAssociationModelCollection associations = CachedMainCollection[associationLink.Id.Id];
            if (associations == null)
                return null;

            // Lazy filter: the predicate runs when the caller enumerates, against the collection's
            // contents at that time.
            return associations.Where(al => al.IsAssociatedWith(sourceId.Id));
        }

        public IObservableCollection<T> GetOrAddAssociationCollectionSubSet<T>(IAtomAssociationLinkBase associationLink,
            IIdObject sourceId)
            where T : class, IServiceObject
        {
            // The key pairs the main collection id with the source, so each source gets one subset
            // per main collection.
            var key = new UniDirectionalAssociationKey(associationLink.MainCollectionId, sourceId);
            if (SubSetCache.ContainsKey(key))
            {
                IObservableCollection cache = SubSetCache[key];
                // On a cache hit the caller gets the cached subset itself. If the cached entry has
                // another element type, the caller gets a new ModelCollection synchronized with it.
                // A null cache entry gives an empty collection.
                var cachedSubset = cache as IObservableCollection<T>;
                if (cachedSubset != null)
                    return cachedSubset;
                var result = new ModelCollection<T>();
                if (cache != null)
                {
                    result.SynchronizeWith(cache);
                }
                return result;
            }

            // Cache miss: the main collection may itself be loaded from the service here.
            IAssociationModelCollection mainCollection = GetOrAddMainAssociationCollection(associationLink);

            IObservableCollection<T> subsetCollection;
            // Only the generic subset wraps objects in association models carrying SmartIndex; the
            // plain subset stores the objects as they are.
            if (genericFactory.IsRegistered<IAssociationModel<T>>())
            {
                subsetCollection = new GenericAssociationCollectionSubSet<T>(mainCollection, sourceId, genericFactory, repositoryFactory, deferredChangeEventing);
            }
            else
            {
                Log.Debug($"Creating non generic association collection for {typeof(T)} " +
                    $"If {typeof(T)} is a base interface you must use the most inherited interface instead (like IFunctionModel instead of IOrderedModel): " +
                    $"Smart indices won't be fetched from the association.");
                subsetCollection =
                    new AssociationCollectionSubSet<T>(mainCollection, sourceId, repositoryFactory, deferredChangeEventing);
            }
            // The key was checked as absent above, so Add does not meet a duplicate here.
            SubSetCache.Add(key, subsetCollection);
            return subsetCollection;
        }

        public IEnumerable<IAssociationLink> GetBidirectionalAssociationLink(IUnidirectionalAtomAssociationLink unidirectionalAtomAssociationLink)
        {
            // Uses the main collection cached under the link's Id.Id and returns the links that
            // match this unidirectional link.
            return CachedMainCollection[unidirectionalAtomAssociationLink.Id.Id].GetMatching(unidirectionalAtomAssociationLink);
        }

        private IAssociationModelCollection GetCachedMainCollection(IAtomAssociationLinkBase link)
        {
            return GetCachedMainCollection(link.Id.Id);
        }


        private IAssociationModelCollection GetOrAddMainAssociationCollection(IAtomAssociationLinkBase associationLink)
        {
            // A hit returns the cached instance, so all subsets of one association share one main
            // collection.
            if (IsAlreadyCached(associationLink))
            {
                Log.Debug($"ASSOCS: main collection is already cached: {associationLink}");
                return GetCachedMainCollection(associationLink.Id.Id);
            }

            IAssociationModelCollection mainCollection = createAssociationModelCollection(associationLink.Id);
            // Runs before caching; the events buffered by this initial fill are cleared on the
            // next line so they are not reported as changes.
            LoadFromService(associationLink, mainCollection);
            (mainCollection as INotifyChangedEventDeferred)?.ClearBufferedDeferredChangeEvents();

            // Stored under the same Id.Id key that GetCachedMainCollection(link) reads.
            CachedMainCollection.Add(associationLink.Id.Id, mainCollection);
            return mainCollection;
        }

        private void LoadFromService(IAtomAssociationLinkBase associationLink,
            IAssociationModelCollection mainCollection)
        {
            // Reads MainCollectionUri, turns the response into links with the factory and adds
            // them all in one AddRange.
            IServiceResponse reloadResponse = CurrentSelectedServiceProvider.Read(associationLink.MainCollectionUri);
            IEnumerable<IAssociationLink> newAssociationModels = AssociationLinkCollectionFactory.Create(reloadResponse);
            mainCollection.AddRange(newAssociationModels);
        }
    }
}

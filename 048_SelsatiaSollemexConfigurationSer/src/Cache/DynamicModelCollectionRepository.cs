/*
 * Caches read-only model collections by relative URI and looks them up either by that URI or by
 * the collection's Id.Id. All access to the dictionary goes through one lock object, so lookups,
 * adds, removals and Reset do not interleave. Id lookups scan every value and return the first
 * whose Id.Id matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Cache
{
    public class DynamicModelCollectionRepository : IDynamicModelCollectionRepository
    {
        private readonly IDictionary<Uri, IServiceObjectReadOnlyCollection> collectionMap;
        private readonly object mutex = new object();

        public DynamicModelCollectionRepository()
        {
            collectionMap = new Dictionary<Uri, IServiceObjectReadOnlyCollection>();
        }

        public void AddDynamicModelCollection(Uri key, IServiceObjectReadOnlyCollection collection)
        {
            lock (mutex)
            {
                // Dictionary.Add throws ArgumentException when the URI is already present, so a
                // collection cannot replace an existing one.
                collectionMap.Add(key, collection);
            }
        }

        /// <summary>
        /// Getting a cached model collection from the local cache
        /// </summary>
        /// <param name="key">The relative uri that is cached in the local cache</param>
        public IServiceObjectReadOnlyCollection GetCachedModelCollection(Uri key)
        {
            if (key == null)
            {
                return null;
            }

            // A null key returns null, while an absolute URI throws ArgumentException; only
            // relative URIs are looked up.
            if (key.IsAbsoluteUri)
            {
                throw new System.ArgumentException("burn in hell = absolute uris are not allowed.");
            }

            lock (mutex)
            {
                if (collectionMap.ContainsKey(key))
                {
                    return collectionMap[key];
                }
            }

            return null;
        }

        public IServiceObjectReadOnlyCollection GetCachedModelCollection(IIdObject id)
        {
            lock (mutex)
            {
                return GetCachedModelCollectionInternal(id.Id);
            }
        }

        public IServiceObjectReadOnlyCollection GetCachedModelCollection(string id)
        {
            lock (mutex)
            {
                return GetCachedModelCollectionInternal(id);
            }
        }

        public void RemoveCollection(IServiceObjectReadOnlyCollection modelCollection)
        {
            lock (mutex)
            {
                // Removal uses the collection's Id.Uri as key, so it only succeeds if the
                // collection was added under that same URI; otherwise nothing changes.
                collectionMap.Remove(modelCollection.Id.Uri);
            }
        }

        public void Reset()
        {
            lock (mutex)
            {
                // Each stored value is cast to IServiceObjectCollection; a value that is only
                // read-only throws InvalidCastException before the map is cleared.
                foreach (IServiceObjectCollection colleciton in collectionMap.Values)
                {
                    colleciton.Clear();
                }

                collectionMap.Clear();
            }
        }

        public IServiceObject GetServiceObject(IIdObject entityId, string collectionId)
        {
            // Reads the map under the lock, like the public lookups.
            var serviceObjectCollection = GetCachedModelCollection(collectionId) as IServiceObjectCollection;
            // Null when no collection has that id or the one found is not an
            // IServiceObjectCollection, so the indexer is not reached.
            if (serviceObjectCollection != null)
            {
                return serviceObjectCollection[entityId];
            }
            return null;
        }

        private IServiceObjectReadOnlyCollection GetCachedModelCollectionInternal(string id)
        {
            // Linear scan over the values; callers hold the mutex.
            return collectionMap.Values.FirstOrDefault(c => c.Id.Id == id);
        }
    }
}

using Selsatia.Sollemex.Universal.Interfaces;
using System;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel
{
    /// <summary>
    /// Encapsulates the maintenance of the collection of IDynamicModelCollections.
    /// </summary> 
    /// <remarks>
    /// This class is intended to cache IDynamicModelCollections.
    /// </remarks>
    public interface IDynamicModelCollectionRepository
    {
        /// <summary>
        /// Cache of collections keyed by Uri, so one collection is reused instead of rebuilt for
        /// each request.
        /// </summary>
        void AddDynamicModelCollection(Uri key, IServiceObjectReadOnlyCollection collection);

        IServiceObjectReadOnlyCollection GetCachedModelCollection(Uri key);
        /// <summary>
        /// Lookups by IIdObject, string id and Uri all address the same cache through different
        /// keys.
        /// </summary>
        IServiceObjectReadOnlyCollection GetCachedModelCollection(IIdObject id);
        IServiceObjectReadOnlyCollection GetCachedModelCollection(string id);
        void RemoveCollection(IServiceObjectReadOnlyCollection modelCollection);
        void Reset();
        /// <summary>
        /// Finds a single object by its entity id inside the cached collection named by
        /// collectionId.
        /// </summary>
        IServiceObject GetServiceObject(IIdObject entityId, string collectionId);
    }
}

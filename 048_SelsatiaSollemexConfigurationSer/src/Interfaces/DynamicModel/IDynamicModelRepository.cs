using System.Collections.Generic;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel
{
    /// <summary>
    /// Encapsulates the maintenance of the dictionary of IDynamicModels.
    /// </summary>
    /// <remarks>
    /// This class is intended to cache ModelCollections and their entries or
    /// to cache Models.
    /// </remarks>
    public interface IDynamicModelRepository
    {
        /// <summary>
        /// Tests if a cached Model for a given id exists.
        /// </summary>
        bool Contains(IIdObject idObject);

        /// <summary>
        /// Deleted the cached item with the corresponding id if it exists.
        /// </summary>
        /// <param name="idObject">The id of the cached serviceobject to delete</param>
        void Remove(IIdObject idObject);

        /// <summary>
        /// Adds only those objects whose ids are not yet cached, so cached instances are not
        /// replaced.
        /// </summary>
        void AddMissing(IEnumerable<IServiceObject> modelCollection);

        /// <summary>
        /// Caches a single service object under its id.
        /// </summary>
        void Add(IServiceObject serviceObject);

        /// <summary>
        /// Returns the cached object for the id; check Contains first when a miss is possible.
        /// </summary>
        IServiceObject GetCachedModel(IIdObject idObject);
        
        /// <summary>
        /// Clears all caches.
        /// </summary>
        void Reset();
    }
}

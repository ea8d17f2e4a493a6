namespace Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Cache
{
    using System.Collections.Generic;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

    /// <summary>
    /// The cache that keeps our service responses ready to hand.
    /// It encapsulates the ModelReposity and the AssociationCollectionRepository.
    /// </summary>
    public interface IObjectCache : IObjectCacheFacade
    {
        /// <summary>
        /// Aktualisieren des Cache.
        /// </summary>
        /// <param name="serviceChangeEvents">Events.</param>
        void HandleServiceChangeEvent(IEnumerable<IServiceChangeEvent> serviceChangeEvents);

        /// <summary>
        /// Kinder eines Objekts in den Cache stellen.
        /// </summary>
        /// <param name="id">Id des Objekts.</param>
        /// <returns>Die kinder.</returns>
        IList<IServiceObject> CacheChildren(IIdObject id);
    }
}

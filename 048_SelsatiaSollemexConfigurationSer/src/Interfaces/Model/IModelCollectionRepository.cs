namespace Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Model
{
    using Contracts;

    /// <summary>
    /// Cache der ModelCollections.
    /// </summary>
    public interface IModelCollectionRepository
    {
        /// <summary>
        /// Hinzufügen einer ModelCollection in dem Cache.
        /// </summary>
        /// <param name="key">Objekt eindeutige Id.</param>
        /// <param name="collection">Liste der Objekte.</param>
        void AddModelCollection(string key, IServiceObjectReadOnlyCollection collection);

        /// <summary>
        /// Abfrage der vorhandenen ModelCollection im Cache.
        /// </summary>
        /// <param name="key">Schlüssel der gesuchten ModelCollection.</param>
        /// <returns>NULL wenn keine ModelCollection gefunden wurde, sonst die ModelCollection.</returns>
        IServiceObjectReadOnlyCollection GetCachedModelCollection(string key);

        /// <summary>
        /// Entfernen einer ModelCollection aus dem Cache.
        /// </summary>
        /// <param name="modelCollection">ModelCollection.</param>
        void RemoveCollection(IServiceObjectReadOnlyCollection modelCollection);

        /// <summary>
        /// Cache löschen.
        /// </summary>
        void Reset();

        /// <summary>
        /// Abfrage einer Instanz aus den zwischengespeicherten ModelCollections.
        /// </summary>
        /// <param name="entityId">Anzufragende Id.</param>
        /// <returns>Das gewünschte Objekt oder null wenn es nicht in einer ModelCollection vorhanden ist.</returns>
        IServiceObject GetServiceObject(IIdObject entityId);

        /// <summary>
        /// Entfernen von Objekt aus den Collections.
        /// </summary>
        /// <param name="toDelete">ServiceObject.</param>
        /// <returns>Success.</returns>
        bool RemoveServiceObjectFromCollection(IServiceObject toDelete);
    }
}

namespace Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Model
{
    using System.Collections.Generic;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

    /// <summary>
    /// Holt die Model-Updates, wird vom ObjectCache verwendet.
    /// </summary>
    public interface IModelRepository
    {
        /// <summary>
        /// Model Repository enthält den eindeutigen Schlüssel?
        /// </summary>
        /// <param name="idObject">idObject.</param>
        /// <returns>Erfolgsstatus.</returns>
        bool Contains(IIdObject idObject);

        /// <summary>
        /// Entferne einen einzelnen Eintrag im Model.
        /// </summary>
        /// <param name="idObject">IdObject.</param>
        void Remove(IIdObject idObject);

        /// <summary>
        /// Fügt den serviceObject dem Model hinzu.
        /// </summary>
        /// <param name="serviceObject">ServiceObject.</param>
        void Add(IServiceObject serviceObject);

        /// <summary>
        /// Referenz zum Objekt aus Cache holen.
        /// </summary>
        /// <param name="idObject">Id.</param>
        /// <returns>Referenz wenn im Cache vorhanden, sonst null.</returns>
        IServiceObject GetCachedModel(IIdObject idObject);

        /// <summary>
        /// Referenz zum Objekt aus Cache holen.
        /// </summary>
        /// <param name="id">Id.</param>
        /// <returns>Referenz wenn im Cache vorhanden, sonst null.</returns>
        IServiceObject GetCachedModel(string id);

        /// <summary>
        /// Cache löschen.
        /// </summary>
        void Reset();

        /// <summary>
        /// Alle IServiceObject aus dem Cache holen.
        /// </summary>
        /// <returns>IServiceObject.</returns>
        IEnumerable<IServiceObject> GetAll();
    }
}

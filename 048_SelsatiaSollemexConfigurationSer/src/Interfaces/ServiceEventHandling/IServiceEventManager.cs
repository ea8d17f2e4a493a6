namespace Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.ServiceEventHandling
{
    using System;
    using Contracts;

    /// <summary>
    /// Is responsible for the connection management between objects and the service backend.
    /// </summary>
    public interface IServiceEventManager : IDisposable
    {
        /// <summary>
        /// Speichern der ServiceObjects statt im SubscriptionBatchList diese in einer Liste zu speichern.
        /// </summary>
        void StartBuffering();

        /// <summary>
        /// Wechsel auf vorhandene Buffer BatchList.
        /// </summary>
        void StopBuffering();

        /// <summary>
        /// Registrieren des Objektes beim Service, um änderungen gepusht zu bekommen.
        /// </summary>
        /// <param name="url">URL des Objekte.</param>
        /// <param name="recursive">True wenn Kind-Objekte mit abonniert werden sollen.</param>
        void SubscribeCollection(string url, bool recursive = false);

        /// <summary>
        /// Löscht das abonnierte Objekt aus der Server-Subscribe-Liste.
        /// </summary>
        /// <param name="serviceObject">abonniertes Objekt.</param>
        /// <returns><c>true</c>, wenn es aus der Subscribe-Liste von SollemexService entfernt wurde.</returns>
        bool RemoveSubscription(IServiceObject serviceObject);
    }
}

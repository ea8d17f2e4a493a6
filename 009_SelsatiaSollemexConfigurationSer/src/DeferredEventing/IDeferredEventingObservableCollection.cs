namespace Selsatia.Sollemex.ConfigurationServiceClient.Contracts.DeferredEventing
{
    using System.Collections.Generic;

    using Selsatia.Sollemex.Universal.Collections;

    /// <summary>
    /// This is the event interface for all collections that support deferred eventing
    /// </summary>
    /// <typeparam name="T">The type of the collection items.</typeparam>
    public interface IDeferredEventingObservableCollection<T> : IDeferredCollectionEventing<T>, IObservableCollection<T>
        {
        /// <summary>Updates the objects list of the collection. They are configured from the base collection.</summary>
        /// <param name="list">Object list to add (must be of type <see cref="IDeferredEventingObservableCollection{T}"/>).</param>
        void Update(IEnumerable<T> list);

        /// <summary>Inserts the objects to the collection. They are configured from the base collection.</summary>
        /// <param name="i">Index of the item.</param>
        /// <param name="eventType">Object to add (must be of type <see cref="IDeferredEventingObservableCollection{T}"/>).</param>
        void Insert(int i, T eventType);
    }
}

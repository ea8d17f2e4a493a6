namespace Selsatia.Sollemex.ConfigurationServiceClient.Contracts.DeferredEventing
{
    using System.Collections.Generic;

    using Selsatia.Sollemex.Universal.Collections;

    /// <summary>
    /// This is the event interface for all collections that support deferred eventing
    /// </summary>
    /// <typeparam name="TServiceObject">The type of the collection items.</typeparam>
    public interface IDeferredCollectionEventing<TServiceObject> : INotifyChangedEventDeferred, ICollection<TServiceObject>
    {
         /// <summary>Adds the objects to the collection. They are configured from the base collection.</summary>
         /// <param name="serviceObject">Service object list to add (must be of type <see cref="IDeferredEventingObservableCollection{T}"/>).</param>
        void Add(params TServiceObject[] serviceObject);
}
}

using System;
using System.Collections.Specialized;
using Selsatia.Sollemex.Universal.Collections;

namespace Selsatia.Sollemex.Universal.Interfaces
{
    /// <summary>
    /// Fluent builder of weak collection-change handlers:
    /// Observe(collection).OnChangeDo(handler).Register(host).
    /// </summary>
    public interface ICollectionObserverFactory
    {
        /// <summary>
        /// Starts a handler for the collection; returns null when there is no collection.
        /// </summary>
        ICollectionObserverFactory Observe(INotifyCollectionChanged publisher);

        ICollectionObserverFactory OnChangeDo(Action<NotifyCollectionChangedEventArgs> handleCollectionChange);

        ICollectionObserverFactory OnChangeDo(Action handleCollectionChange);

        /// <summary>
        /// Creates the handler and hands it to the host, which keeps it alive.
        /// </summary>
        IWeakCollectionChangeHandler Register(IWeakEventListenerHost weakEventListenerHost);
    }
}

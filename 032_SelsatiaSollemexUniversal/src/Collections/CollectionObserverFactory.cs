using System;
using System.Collections.Specialized;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.Universal.Collections
{
    /// <summary>
    /// Builds a weak collection-change handler whose lifetime is tied to a listener host:
    /// Observe(collection).OnChangeDo(handler).Register(host). Each Observe starts a new builder,
    /// so one factory can serve many observers.
    /// </summary>
    public class CollectionObserverFactory : ICollectionObserverFactory
    {
        private readonly INotifyCollectionChanged publisher;
        private Action<NotifyCollectionChangedEventArgs> handleCollectionChange;

        public CollectionObserverFactory()
        {
        }

        private CollectionObserverFactory(INotifyCollectionChanged publisher)
        {
            this.publisher = publisher;
        }

        public ICollectionObserverFactory Observe(INotifyCollectionChanged publisher)
        {
            return publisher == null ? null : new CollectionObserverFactory(publisher);
        }

        public ICollectionObserverFactory OnChangeDo(Action<NotifyCollectionChangedEventArgs> handleCollectionChange)
        {
            this.handleCollectionChange = handleCollectionChange;
            return this;
        }

        public ICollectionObserverFactory OnChangeDo(Action handleCollectionChange)
        {
            return OnChangeDo(_ => handleCollectionChange());
        }

        /// <summary>
        /// Without a host, nothing keeps the handler alive and it stops once it is collected.
        /// </summary>
        public IWeakCollectionChangeHandler Register(IWeakEventListenerHost weakEventListenerHost)
        {
            if (publisher == null)
            {
                throw new InvalidOperationException("Call Observe before Register.");
            }

            var handler = new WeakCollectionChangeHandler(publisher, handleCollectionChange);
            weakEventListenerHost?.WeakEventListenerCollection.Add(handler);
            return handler;
        }
    }
}

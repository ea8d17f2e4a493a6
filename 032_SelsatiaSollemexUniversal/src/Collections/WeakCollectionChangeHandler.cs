using System;
using System.Collections.Specialized;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces.Helper;

namespace Selsatia.Sollemex.Universal.Collections
{
    /// <summary>
    /// Runs an action on each change of one collection, listening through the weak event manager
    /// so that the collection does not keep the handler alive. Dispose stops listening.
    /// </summary>
    public class WeakCollectionChangeHandler : IWeakCollectionChangeHandler
    {
        private readonly INotifyCollectionChanged publisher;
        private readonly Action<NotifyCollectionChangedEventArgs> handleCollectionChange;
        private readonly IWeakCollectionChangeEventManagerProvider manager;

        public WeakCollectionChangeHandler(INotifyCollectionChanged publisher, Action<NotifyCollectionChangedEventArgs> handleCollectionChange)
            : this(publisher, handleCollectionChange, new WeakCollectionChangeEventManagerProvider())
        {
        }

        public WeakCollectionChangeHandler(INotifyCollectionChanged publisher, Action<NotifyCollectionChangedEventArgs> handleCollectionChange,
                                           IWeakCollectionChangeEventManagerProvider manager)
        {
            this.publisher = publisher;
            this.handleCollectionChange = handleCollectionChange;
            this.manager = manager;
            manager.AddListener(publisher, this);
        }

        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            handleCollectionChange?.Invoke(e as NotifyCollectionChangedEventArgs);
            return true;
        }

        public bool PublisherEquals(INotifyCollectionChanged obj)
        {
            return publisher.Equals(obj);
        }

        public void Dispose()
        {
            manager.RemoveListener(publisher, this);
        }
    }
}

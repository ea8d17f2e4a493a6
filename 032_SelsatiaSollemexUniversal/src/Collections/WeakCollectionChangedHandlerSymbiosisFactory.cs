using System;
using System.Collections.Specialized;
using System.Windows;
using Selsatia.Sollemex.Universal.Interfaces.Helper;

namespace Selsatia.Sollemex.Universal.Collections
{
    /// <summary>
    /// Fluent builder: call Observe and OnChangeDo before CreateSymbiosis, or the handler is built
    /// with null fields.
    /// </summary>
    public class WeakCollectionChangedHandlerSymbiosisFactory
    {
        private INotifyCollectionChanged publisher;
        private Action<NotifyCollectionChangedEventArgs> handleCollectionChange;

        public WeakCollectionChangedHandlerSymbiosisFactory Observe(INotifyCollectionChanged publisher)
        {
            this.publisher = publisher;
            return this;
        }

        public WeakCollectionChangedHandlerSymbiosisFactory OnChangeDo(Action<NotifyCollectionChangedEventArgs> handleCollectionChange)
        {
            this.handleCollectionChange = handleCollectionChange;
            return this;
        }

        /// <summary>
        /// The handler is stored in the host's listener collection, so the host's lifetime keeps it
        /// alive while the publisher holds it only weakly.
        /// </summary>
        public void CreateSymbiosis(IWeakEventListenerHost weakEventListenerHost)
        {
            IWeakCollectionChangeHandler handler = new WeakCollectionChangeHandler(publisher, handleCollectionChange);
            weakEventListenerHost.WeakEventListenerCollection.Add(handler);
        }
    }
}

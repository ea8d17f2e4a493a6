/*
 * Wraps WPF's CollectionChangedEventManager behind the collection provider interface. Listeners
 * are held weakly, so a collection does not keep them alive.
 */
using System.Collections.Specialized;
using System.Windows;
using Selsatia.Sollemex.Universal.Interfaces.Helper;

namespace Selsatia.Sollemex.Universal.Helper
{
    public class WeakCollectionChangeEventManagerProvider : IWeakCollectionChangeEventManagerProvider
    {
        #region IWeakCollectionChangeEventManagerProvider Members

        public void RemoveListener(INotifyCollectionChanged collection, IWeakEventListener listener)
        {
            // Removing detaches the listener from this collection's change events.
            CollectionChangedEventManager.RemoveListener(collection, listener);
        }

        #endregion

        #region IWeakCollectionChangeEventManagerProvider Members

        public void AddListener(INotifyCollectionChanged collection, IWeakEventListener listener)
        {
            // Unlike the property provider, this method has no null check and passes the
            // collection straight to the manager.
            CollectionChangedEventManager.AddListener(collection, listener);
        }

        #endregion
    }
}

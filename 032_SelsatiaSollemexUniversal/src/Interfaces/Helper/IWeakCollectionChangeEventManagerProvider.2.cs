/*
 * Adds and removes an IWeakEventListener for a collection's change notifications; such a listener
 * receives events through ReceiveWeakEvent rather than through a delegate.
 */
using System.Collections.Specialized;
using System.Windows;

namespace Selsatia.Sollemex.Universal.Interfaces.Helper
{
    public interface IWeakCollectionChangeEventManagerProvider
    {
        void RemoveListener(INotifyCollectionChanged collection, IWeakEventListener listener);
        void AddListener(INotifyCollectionChanged collection, IWeakEventListener listener);
    }
}

/*
 * The add and remove calls for weak collection-changed listeners, implemented by
 * WeakCollectionChangeEventManagerProvider.
 */
using System.Collections.Specialized;
using System.Windows;
using Selsatia.Sollemex.Universal.Helper;

namespace Selsatia.Sollemex.Universal.Interfaces.Helper
{
    public interface IWeakCollectionChangeEventManagerProvider
    {
        void RemoveListener(INotifyCollectionChanged collection, IWeakEventListener listener);

        void AddListener(INotifyCollectionChanged collection, IWeakEventListener listener);
    }
}

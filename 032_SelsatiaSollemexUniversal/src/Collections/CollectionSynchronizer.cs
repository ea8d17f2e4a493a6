/*
 * Keeps a subscriber collection in step with a publisher of the same element type: added and
 * removed items pass unchanged to the base class's AddRange and RemoveRange, and the caller
 * supplies the weak event provider.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using Selsatia.Sollemex.Universal.Interfaces.Helper;

namespace Selsatia.Sollemex.Universal.Collections
{
    public class CollectionSynchronizer<T>:CollectionObserverBase<T, T>
    {
        public CollectionSynchronizer(INotifyCollectionChanged publisher, ICollection<T> subscriber,  IWeakCollectionChangeEventManagerProvider weakCollectionChangeEventManagerProvider)
            :base(publisher, subscriber, weakCollectionChangeEventManagerProvider)
        {
            
        }
        
        protected override void Add(IEnumerable<T> newItems)
        {
            AddRange(newItems);
        }

        protected override void Remove(IEnumerable<T> oldItems)
        {
            RemoveRange(oldItems);
        }
    }
}

/*
 * A collection tied to an ICollectionObserver through SetObserver, with Unregister to end that
 * link.
 */
using System.Collections;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Universal.Interfaces.Helper
{
    public interface ISynchronizedCollection<T> : ICollection<T>
    {
        void SetObserver(ICollectionObserver observer);
        void Unregister();
    }
}

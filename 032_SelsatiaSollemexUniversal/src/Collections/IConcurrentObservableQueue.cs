using System.Collections.Specialized;

namespace Selsatia.Sollemex.Universal.Collections
{
    /// <summary>
    /// Thread-safe FIFO queue that raises a change notice for each item added or taken.
    /// </summary>
    public interface IConcurrentObservableQueue<T> : INotifyCollectionChanged
    {
        bool TryAdd(T item);

        bool TryTake(out T item);
    }
}

using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;

namespace Selsatia.Sollemex.Universal.Collections
{
    /// <summary>
    /// Holds weak event listeners so that they stay alive as long as their owner, and disposes
    /// them when the owner is done with them.
    /// </summary>
    public class WeakEventListenerCollection : Collection<IWeakEventListener>, IDisposable
    {
        /// <summary>
        /// Disposes and removes every listener that listens to the given publisher.
        /// </summary>
        public void RemovePublisher(object publisher)
        {
            var listeners = this.Where(listener => ListensTo(listener, publisher)).ToList();
            foreach (var listener in listeners)
            {
                (listener as IDisposable)?.Dispose();
                Remove(listener);
            }
        }

        /// <summary>
        /// Disposes every listener that is disposable, then empties the collection.
        /// </summary>
        public void DisposeItemsAndClear()
        {
            foreach (var listener in this.OfType<IDisposable>().ToList())
            {
                listener.Dispose();
            }

            Clear();
        }

        public void Dispose()
        {
            DisposeItemsAndClear();
        }

        private static bool ListensTo(IWeakEventListener listener, object publisher)
        {
            switch (listener)
            {
                case IWeakPropertyChangeHandler propertyHandler when publisher is INotifyPropertyChanged propertyPublisher:
                    return propertyHandler.PublisherEquals(propertyPublisher);
                case IWeakCollectionChangeHandler collectionHandler when publisher is INotifyCollectionChanged collectionPublisher:
                    return collectionHandler.PublisherEquals(collectionPublisher);
                default:
                    return false;
            }
        }
    }
}

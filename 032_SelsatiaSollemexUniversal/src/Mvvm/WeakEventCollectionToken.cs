/*
 * Token returned when a collection-changed handler is added through the weak event manager;
 * disposing it removes that handler. It holds the source and the handler only through weak
 * references, so keeping the token alive keeps neither of them alive.
 */
using System;
using System.Collections.Specialized;

namespace Selsatia.Sollemex.Universal.Mvvm
{
    /// <summary>
    /// A disposable Weak Event container
    /// </summary>
    public sealed class WeakEventCollectionToken : IDisposable
    {
        private readonly WeakReference<INotifyCollectionChanged> source;
        private readonly WeakReference<EventHandler<NotifyCollectionChangedEventArgs>> handler;

        /// <summary>
        /// Initializes a new instance of the <see cref="WeakEventCollectionToken"/> class.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="handler">The handler.</param>
        public WeakEventCollectionToken(INotifyCollectionChanged source, EventHandler<NotifyCollectionChangedEventArgs> handler)
        {
            this.source = new WeakReference<INotifyCollectionChanged>(source);
            this.handler = new WeakReference<EventHandler<NotifyCollectionChangedEventArgs>>(handler);
        }

        /// <summary>
        /// Dispoes this instance.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (disposing && (this.source != null))
            {
                INotifyCollectionChanged currentSource;
                EventHandler<NotifyCollectionChangedEventArgs> currentHandler;


                // Removal happens only while both targets are still alive; if either was
                // collected, Dispose does nothing. No disposed flag is kept, so each call tries
                // the removal again.
                if (this.source.TryGetTarget(out currentSource) && this.handler.TryGetTarget(out currentHandler))
                {
                    // Goes through RemoveCollectionChangeHandler, which checks its arguments and
                    // calls CollectionChangedEventManager.RemoveHandler.
                    currentSource.RemoveCollectionChangeHandler(currentHandler);
                }
            }
        }
    }
}

/*
 * Wraps another data context factory and keeps at most one context per managed thread, so repeated
 * create calls on the same thread reuse that context until it is disposed through this decorator.
 * Both create methods go through GetOrCreate, which returns the cached context for the current
 * thread or creates and stores a new one. DisposeContext passes the context on to the wrapped
 * factory and then removes it from the cache, so the thread's next create call builds a fresh
 * context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Selsatia.BaseSystem.Data;
using Selsatia.Service.Configuration.Event.Collector;

namespace Selsatia.Service.Configuration.Data.DataContext
{
    public class DataContextCacheDecorator : IDataContextFactory
    {
        private readonly IDataContextFactory decoratedFactory;
        /// <summary>
        /// Keyed by ManagedThreadId; all access to it goes through cacheLock.
        /// </summary>
        private IDictionary<int, IDataContext> cache = new Dictionary<int, IDataContext>();
        private readonly object cacheLock = new object();

        public DataContextCacheDecorator(IDataContextFactory decoratedFactory)
        {
            this.decoratedFactory = decoratedFactory;
        }

        /// <summary>
        /// On a thread that already has a cached context, that context is returned as is, and
        /// projectId and eventCollector are not used.
        /// </summary>
        public IDataContext CreateWithUndo(EntityKey projectId, IEventCollector eventCollector = null)
        {
            return GetOrCreate(() => decoratedFactory.CreateWithUndo(projectId, eventCollector));
        }

        public IDataContext CreateWithoutUndo(IEventCollector eventCollector = null)
        {
            return GetOrCreate(() => decoratedFactory.CreateWithoutUndo(eventCollector));
        }

        private IDataContext GetOrCreate(Func<IDataContext> create)
        {
            var threadId = Thread.CurrentThread.ManagedThreadId;
            lock (cacheLock)
            {
                if (cache.ContainsKey(threadId))
                {
                    return cache[threadId];
                }
            }
            // The wrapped factory is called outside the lock, so a slow creation does not block
            // other threads from reading or updating the cache.
            var context = create();
            lock (cacheLock)
            {
                cache.Add(threadId, context);
            }
            return context;
        }

        public void DisposeContext(IDataContext dataContext)
        {
            try
            {
                decoratedFactory.DisposeContext(dataContext);
            }
            finally
            {
                // Runs in finally, so the cache entry is dropped even when the wrapped factory
                // throws while disposing.
                ClearDataContext(dataContext);
            }
        }

        private void ClearDataContext(IDataContext dataContext)
        {
            lock (cacheLock)
            {
                // The lookup is by the context reference, not the thread id, so a context can be
                // cleared from any thread; a context not in the cache is ignored.
                if (cache.Any(kvp => kvp.Value == dataContext))
                {
                    var entry = cache.Single(kvp => kvp.Value == dataContext);
                    cache.Remove(entry);
                }
            }
        }
    }
}

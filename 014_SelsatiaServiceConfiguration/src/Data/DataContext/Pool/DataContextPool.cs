namespace Selsatia.Service.Configuration.Data.DataContext.Pool
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using BaseSystem.Data;
    using BaseSystem.ExtensionMethods;
    using BaseSystem.Rest;
    using BaseSystem.Url;
    using Event.Collector;
    using Filter;
    using Handler.Request;
    using Rules;

    /// <summary>
    /// This data context pool builds a pool for a rest application.
    /// Every request gets one context. On second, etc. call of Get with the same
    /// request id the first context with this id is returned (e.g. if one request needs
    /// multiple contexts).
    /// </summary>
    public class DataContextPool : IDataContextPool, IDisposable
    {
        private readonly IDataContextPool wrappedPool;
        /// <summary>
        /// Contexts are keyed by managed thread id, so one request must stay on one thread, and a
        /// reused thread id gets back a context that was not disposed.
        /// </summary>
        private readonly IDictionary<int, IDataContext> dataContextMap = new Dictionary<int, IDataContext>();
        private readonly object mutex = new object();

        public DataContextPool(IDataContextPool wrappedPool)
        {
            if (wrappedPool == null)
            {
                throw new ArgumentNullException(nameof(wrappedPool));
            }

            this.wrappedPool = wrappedPool;
        }

        public IDataContextFactory Factory => this.wrappedPool.Factory;

        /// <summary>
        /// Returns a data context for the specified request (thread) id.
        /// If the request has no data context yet, a new one is created,
        /// else the existing one is returned.
        /// </summary>
        /// <param name="method">The http method.</param>
        /// <param name="url">The url.</param>
        /// <param name="eventCollector">The event collector.</param>
        /// <returns>IDataContext.</returns>
        public IDataContext Get(HttpMethod method, RestUri url, IEventCollector eventCollector = null)
        {
            lock (this.mutex)
            {
                int threadId = Thread.CurrentThread.ManagedThreadId;

                // The second and later calls on the same thread get the first context, and their
                // method, url and event collector are ignored.
                if (this.dataContextMap.ContainsKey(threadId))
                {
                    return this.dataContextMap[threadId];
                }

                IDataContext dataContext = this.wrappedPool.Get(method, url, eventCollector);
                this.dataContextMap[threadId] = dataContext;

                return dataContext;
            }
        }

        public void DisposeContext(IDataContext dataContext)
        {
            // The context is disposed before it leaves the map, outside the lock; contexts this
            // pool never handed out are disposed too.
            this.wrappedPool.DisposeContext(dataContext);

            lock (this.mutex)
            {
                if (!this.dataContextMap.Values.Contains(dataContext))
                {
                    return;
                }

                // Single throws if the same context is mapped to more than one thread.
                this.dataContextMap.Remove(this.dataContextMap.Single(kvp => kvp.Value.Equals(dataContext)));
            }
        }

        /// <summary>
        /// Disposes the pool (and all contexts (connections).
        /// </summary>
        public void Dispose()
        {
            lock (this.mutex)
            {
                // Every context in the map is disposed under the lock before the map is cleared.
                this.dataContextMap.Foreach(ctx => this.wrappedPool.DisposeContext(ctx.Value));

                this.dataContextMap.Clear();
            }
        }
    }
}

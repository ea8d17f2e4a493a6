/*
 * Buffers published events instead of firing them, then sends the whole buffer to the dispatcher
 * in one call when the event is disposed. A subclass may override OnProcessEvents to filter or
 * rewrite the buffer. The result is cached and is recomputed only after a new Publish marks the
 * buffer dirty. If the hook returns null, the raw buffer is used.
 */
namespace Selsatia.Service.Configuration.Event.Extended
{
    using System.Collections.Generic;
    using System.Linq;
    using Selsatia.BaseSystem.ExtensionMethods;

    public class DeferredCachingEvent<TEventArgs> : Event<TEventArgs>, IDeferredEvent<TEventArgs>
    {
        private readonly object eventCollectionMutex = new object();

        private readonly List<TEventArgs> eventList = new List<TEventArgs>();

        private IList<TEventArgs> filteredEventList;

        /// <summary>
        /// Starts true so the first read runs OnProcessEvents even before anything is published.
        /// </summary>
        private bool eventListDirty = true;

        public DeferredCachingEvent(IEventId id, IEventDispatcher<TEventArgs> dispatcherBase)
            : base(id, dispatcherBase)
        {
        }

        public IEnumerable<TEventArgs> Events
        {
            get
            {
                return this.GetProcessedEvents();
            }
        }

        public override void Publish(params TEventArgs[] args)
        {
            this.eventList.AddRange(args);
            this.eventListDirty = true;
        }

        public override void OnDispose()
        {
            lock (this.eventCollectionMutex)
            {
                this.RaiseEvents();
            }
        }

        /// <summary>
        /// The default returns null, which means the raw buffered list is used unchanged.
        /// </summary>
        public virtual IList<TEventArgs> OnProcessEvents(IEnumerable<TEventArgs> events)
        {
            return null;
        }

        private void RaiseEvents()
        {
            if (this.eventList.Count > 0)
            {
                var preparedEvents = this.GetProcessedEvents();
                // If processing removes every event, nothing is dispatched at all.
                if (preparedEvents.Any())
                {
                    this.Dispatcher.FireEvent(this.Id, preparedEvents.ToArray());
                }
            }
        }

        private IList<TEventArgs> GetProcessedEvents()
        {
            // When the buffer is not dirty, this returns the cached processed list, or the raw
            // list if the hook last returned null.
            var thisEventList = this.filteredEventList ?? this.eventList;
            if (this.eventListDirty)
            {
                this.filteredEventList = this.OnProcessEvents(this.eventList);
                if (this.filteredEventList != null)
                {
                    thisEventList = this.filteredEventList;
                }

                this.eventListDirty = false;
            }

            return thisEventList;
        }
    }
}

/*
 * Collects published events and dispatches them once on dispose, like the caching variant. Unlike
 * that variant, it runs OnProcessEvents again on every read and every dispatch instead of caching
 * the result.
 */
namespace Selsatia.Service.Configuration.Event.Extended
{
    using System.Collections.Generic;
    using System.Linq;
    using Selsatia.BaseSystem.ExtensionMethods;

    public class DeferredEvent<TEventArgs> : Event<TEventArgs>, IDeferredEvent<TEventArgs>
    {
        private readonly object eventCollectionMutex = new object();

        private readonly List<TEventArgs> eventList = new List<TEventArgs>();

        public DeferredEvent(IEventId id, IEventDispatcher<TEventArgs> dispatcher)
            : base(id, dispatcher)
        {
        }

        public IEnumerable<TEventArgs> Events
        {
            get
            {
                var states = this.OnProcessEvents(this.eventList);
                // When the hook returns non-null, the hook is called again and that second result
                // is returned. Otherwise the raw buffer is returned.
                return states != null ? this.OnProcessEvents(this.eventList) : this.eventList;
            }
        }

        public override void Publish(params TEventArgs[] args)
        {
            // Only buffers the arguments. Nothing reaches subscribers until Dispose calls
            // OnDispose.
            this.eventList.AddRange(args);
        }

        public override void OnDispose()
        {
            lock (this.eventCollectionMutex)
            {
                this.RaiseEvents();
            }
        }

        public virtual IList<TEventArgs> OnProcessEvents(IEnumerable<TEventArgs> events)
        {
            return null;
        }

        private void RaiseEvents()
        {
            if (this.eventList.Count > 0)
            {
                // A null result from the hook means no processing, so the raw buffer is sent. An
                // empty non-null result means every event was filtered out, and nothing is fired.
                var preparedEvents = this.OnProcessEvents(this.eventList);
                if (preparedEvents != null)
                {
                    if (preparedEvents.Any())
                    {
                        this.Dispatcher.FireEvent(this.Id, preparedEvents.ToArray());    
                    }
                }
                else
                {
                    this.Dispatcher.FireEvent(this.Id, this.eventList.ToArray());
                }
            }
        }
    }
}

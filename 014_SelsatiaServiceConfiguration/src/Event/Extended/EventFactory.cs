/*
 * Acts as the dispatcher for every event it creates, so all of them share one subscriber list.
 * Each event gets a new GUID-based id. Only immediate events from GetEvent receive the
 * preprocessor.
 */
namespace Selsatia.Service.Configuration.Event.Extended
{
    using Selsatia.Service.Configuration.Filter;

    public class EventFactory<TEventArg> : EventDispatcher<TEventArg>, IEventFactory<TEventArg>
    {
        private readonly IFilter<TEventArg> preProcessor;

        public EventFactory(IFilter<TEventArg> preProcessor = null)
        {
           this.preProcessor = preProcessor;
        }

        public virtual IEvent<TEventArg> GetEvent()
        {
            return new Event<TEventArg>(EventId.FromGuid(), this, this.preProcessor);
        }

        public virtual IDeferredEvent<TEventArg> GetDeferredEvent()
        {
            return new DeferredCachingEvent<TEventArg>(EventId.FromGuid(), this);
        }
    }
}

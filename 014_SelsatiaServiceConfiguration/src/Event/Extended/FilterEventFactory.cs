/*
 * Factory for change events whose deferred events are filter events wrapped in logging. Immediate
 * events come from the base factory.
 */
namespace Selsatia.Service.Configuration.Event.Extended
{
    using System;
    using System.Collections.Generic;
    using Selsatia.Service.Configuration.Event.Args;
    using Selsatia.Service.Configuration.Filter;

    public class FilterEventFactory : EventFactory<ResourceChangedEventArgs>, IEventFactory<ResourceChangedEventArgs>
    {
        private readonly IFilterChain<IEnumerable<ResourceChangedEventArgs>> deferredEventfilterChain;

        public FilterEventFactory(IFilterChain<IEnumerable<ResourceChangedEventArgs>> deferredEventfilterChain)
            : base(null)
        {
            if (deferredEventfilterChain == null)
            {
                throw new ArgumentNullException("deferredEventfilterChain");
            }

            this.deferredEventfilterChain = deferredEventfilterChain;
        }

        public override IDeferredEvent<ResourceChangedEventArgs> GetDeferredEvent()
        {
            // Each deferred event gets a new id, uses this factory as its dispatcher, and shares
            // the same chain instance with every other deferred event created here.
            return new LogEventWrapper(new FilterEvent(EventId.FromGuid(), this, this.deferredEventfilterChain));
        }
    }
}

/*
 * A deferred, caching event whose processing step runs the buffered change events through a filter
 * chain. What gets dispatched on dispose is the output of the chain.
 */
namespace Selsatia.Service.Configuration.Event.Extended
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Selsatia.Service.Configuration.Event.Args;
    using Selsatia.Service.Configuration.Filter;

    public class FilterEvent : DeferredCachingEvent<ResourceChangedEventArgs>
    {
        private readonly IFilterChain<IEnumerable<ResourceChangedEventArgs>> filters;

        public FilterEvent(IEventId id, IEventDispatcher<ResourceChangedEventArgs> dispatcherBase, IFilterChain<IEnumerable<ResourceChangedEventArgs>> filters)
            : base(id, dispatcherBase)
        {
            if (filters == null)
            {
                throw new ArgumentNullException("filters");
            }

            this.filters = filters;
        }

        public override IList<ResourceChangedEventArgs> OnProcessEvents(IEnumerable<ResourceChangedEventArgs> events)
        {
            // ToList gives the base class a concrete list to cache and never returns null, so the
            // raw buffer is never used as a fallback.
            return this.filters.Execute(events).ToList();
        }
    }
}

/*
 * Lets a filter chain over plain event sequences work on an event collection. The events are
 * filtered and returned in a new collection that carries the source of the input.
 */
namespace Selsatia.Service.Configuration.Event.Filter
{
    using System;
    using System.Collections.Generic;
    using Selsatia.Service.Configuration.Event.Args;
    using Selsatia.Service.Configuration.Filter;

    public class EventCollectionFilter : IFilter<IEventCollection>
    {
        private readonly IFilterChain<IEnumerable<ResourceChangedEventArgs>> filterChain;

        public EventCollectionFilter(IFilterChain<IEnumerable<ResourceChangedEventArgs>> filterChain)
        {
            if (filterChain == null)
            {
                throw new ArgumentNullException("filterChain");
            }

            this.filterChain = filterChain;
        }

        public IEventCollection Execute(IEventCollection args)
        {
            var processedEvents = this.filterChain.Execute(args);

            // Keeping Source means consumers can still see where the filtered events came from.
            return new EventCollection(processedEvents, args.Source);
        }
    }
}

/*
 * Builds a chain with a single filter that collapses a collection's entity events into one
 * collection-reset event once their count reaches the given threshold.
 */
namespace Selsatia.Service.Configuration.Event.Filter
{
    using System.Collections.Generic;
    using Selsatia.Service.Configuration.Event.Args;
    using Selsatia.Service.Configuration.Filter;

    public class CollectionResetFilterChainFactory : IFilterChainFactory<IEnumerable<ResourceChangedEventArgs>>
    {
        /// <summary>
        /// For example, with a threshold of 3, three updates in one collection become one reset
        /// event.
        /// </summary>
        public IFilterChain<IEnumerable<ResourceChangedEventArgs>> Create(int shrinkDeleteEventsToCollectionResetEvent)
        {
            var chain = new FilterChain<IEnumerable<ResourceChangedEventArgs>>();
            chain.AddFilter(new ShrinkCollectionInternalEventsToCollectionResetFilter(shrinkDeleteEventsToCollectionResetEvent));
            return chain;
        }
    }
}

/*
 * Builds a chain that first collapses busy collections into reset events, then drops non-delete
 * events that came before a delete or reset at their URL or a parent URL.
 */
namespace Selsatia.Service.Configuration.Event.Filter
{
    using System.Collections.Generic;
    using Selsatia.Service.Configuration.Event.Args;
    using Selsatia.Service.Configuration.Filter;

    class CollectionResetProcessingFirstFilterChainFactory : IFilterChainFactory<IEnumerable<ResourceChangedEventArgs>>
    {
        public IFilterChain<IEnumerable<ResourceChangedEventArgs>> Create(int entityChangedEventArgsReduceCount)
        {
            var chain = new FilterChain<IEnumerable<ResourceChangedEventArgs>>();
            chain.AddFilter(new ShrinkCollectionInternalEventsToCollectionResetFilter(entityChangedEventArgsReduceCount));
            // This filter runs second, so the reset events appended by the shrink step also act as
            // deletes and strip earlier events below their URL.
            chain.AddFilter(new RemoveNonDeleteEventsOfDeletedEntitysChildrenFilter());
            return chain;
        }

    }
}

/*
 * Builds a chain that first drops non-delete events that came before a delete or reset at their
 * URL or a parent URL, then collapses busy collections into reset events.
 */
namespace Selsatia.Service.Configuration.Event.Filter
{
    using System.Collections.Generic;
    using Selsatia.Service.Configuration.Event.Args;
    using Selsatia.Service.Configuration.Filter;

    class DeleteProcessingFirstFilterChainFactory : IFilterChainFactory<IEnumerable<ResourceChangedEventArgs>>
    {
        public IFilterChain<IEnumerable<ResourceChangedEventArgs>> Create(int entityChangedEventArgsReduceCount)
        {
            var chain = new FilterChain<IEnumerable<ResourceChangedEventArgs>>();
            chain.AddFilter(new RemoveNonDeleteEventsOfDeletedEntitysChildrenFilter());
            // Because shrinking runs last, the threshold counts only the entity events that
            // survived the delete pruning.
            chain.AddFilter(new ShrinkCollectionInternalEventsToCollectionResetFilter(entityChangedEventArgsReduceCount));
            return chain;
        }
    }
}

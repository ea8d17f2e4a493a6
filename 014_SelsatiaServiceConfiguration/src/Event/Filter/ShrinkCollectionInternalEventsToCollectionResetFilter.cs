/*
 * Collapses entity change events by collection. When a collection has at least the configured
 * number of entity events, they are all removed and replaced by one collection-reset event for the
 * parent URL of the first of them, timestamped with the current UTC time. Reset events are
 * appended at the end of the list, after the events left untouched.
 */
namespace Selsatia.Service.Configuration.Event.Filter
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Selsatia.BaseSystem.ExtensionMethods;
    using Selsatia.Service.Configuration.Event.Args;
    using Selsatia.Service.Configuration.Event.Args.Builder;
    using Selsatia.Service.Configuration.Filter;

    public class ShrinkCollectionInternalEventsToCollectionResetFilter : IFilter<IEnumerable<ResourceChangedEventArgs>>
    {
        private readonly int entityChangedEventArgsReduceCount;

        public ShrinkCollectionInternalEventsToCollectionResetFilter(int entityChangedEventArgsReduceCount)
        {
            this.entityChangedEventArgsReduceCount = entityChangedEventArgsReduceCount;
        }

        public IEnumerable<ResourceChangedEventArgs> Execute(IEnumerable<ResourceChangedEventArgs> toReduce)
        {
            var reducingList = toReduce.ToList();

            if (reducingList.Count > 0)
            {
                var entityEvents = reducingList.OfType<EntityChangedEventArgs>()
                    .GroupBy(args => args.CollectionUrn)
                    .Where(group => group.Count() >= this.entityChangedEventArgsReduceCount);

                foreach (var entityChanges in entityEvents)
                {
                    var first = entityChanges.First();

                    // Only the first event's URL sets the URL of the reset; the URLs of the other
                    // events are not consulted.
                    var builder = new CollectionResetEventArgsBuilder()
                                .WithUrl(first.Url.ParentResourceUrl)
                                .WithCollection(first.CollectionUrn)
                                .WithChangedTime(DateTime.UtcNow);

                    reducingList.Add(builder.Build());

                    entityChanges.Foreach(args => reducingList.Remove(args));
                }
            }

            return reducingList;
        }
    }
}

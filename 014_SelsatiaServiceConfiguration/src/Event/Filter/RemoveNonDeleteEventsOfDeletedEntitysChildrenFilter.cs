/*
 * Removes events made redundant by later deletes. For each entity delete and each collection
 * reset, events earlier in the list at that URL or below it are removed, unless they are entity
 * deletes themselves. Order matters, because only events with a smaller index than the delete are
 * considered. The input is copied, so the result is a new list.
 */
namespace Selsatia.Service.Configuration.Event.Filter
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Selsatia.BaseSystem.Url;
    using Selsatia.Service.Configuration.Event.Args;
    using Selsatia.Service.Configuration.Filter;

    public class RemoveNonDeleteEventsOfDeletedEntitysChildrenFilter : IFilter<IEnumerable<ResourceChangedEventArgs>>
    {
        public IEnumerable<ResourceChangedEventArgs> Execute(IEnumerable<ResourceChangedEventArgs> toFilter)
        {
            var filterEvents = new List<ResourceChangedEventArgs>(toFilter);
            var deleteEvents =
                filterEvents.OfType<EntityChangedEventArgs>().Where(e => e.Action == ChangeAction.Delete)
                    .Cast<ResourceChangedEventArgs>().ToList();
            // Resets are handled like deletes. The entity deletes come first, then the resets,
            // each group in list order.
            deleteEvents.AddRange(filterEvents.OfType<CollectionResetEventArgs>().Cast<ResourceChangedEventArgs>());

            if (deleteEvents.Any())
            {
                foreach (var deleteEvent in deleteEvents)
                {
                    // The index is looked up again in the already pruned list, so removals made
                    // for earlier deletes are taken into account.
                    var indexOfDeleteEvent = filterEvents.IndexOf(deleteEvent);
                    // For example, given [update /a/b/c, delete /a/b, update /a/b/d], only the
                    // first update is removed, because the last one comes after the delete.
                    var eventsBefore = WithLessIndex(filterEvents, indexOfDeleteEvent);
                    var eventsBeforeWithoutDeleteEvents = eventsBefore.Where(e => !IsDeleteEvent(e));
                    var childrenChangeEvents = FindChildrenEvents(deleteEvent.Url, eventsBeforeWithoutDeleteEvents).ToList();
                    childrenChangeEvents.ForEach(e => filterEvents.Remove(e));
                }
            }

            return filterEvents;
        }

        private static IEnumerable<ResourceChangedEventArgs> WithLessIndex(IList<ResourceChangedEventArgs> events, int withLessIndex)
        {
            for (int i = 0; i < withLessIndex; i++)
            {
                yield return events[i];
            }
        }

        private IEnumerable<ResourceChangedEventArgs> FindChildrenEvents(Uri url, IEnumerable<ResourceChangedEventArgs> events)
        {
            // Matches the URL itself and URLs below it: "/a/b" matches "/a/b/c" but not "/a/bc".
            var parent = url.ToString();
            var childPrefix = parent.TrimEnd('/') + "/";
            return events.Where(e => e.Url.ToString() == parent || e.Url.ToString().StartsWith(childPrefix));
        }

        private bool IsDeleteEvent(ResourceChangedEventArgs e)
        {
            var eventItem = e as EntityChangedEventArgs;
            return eventItem != null && eventItem.Action == ChangeAction.Delete;
        }
    }
}

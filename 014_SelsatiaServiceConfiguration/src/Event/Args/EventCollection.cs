/*
 * A list of change events, tagged with the source that produced them. EventCollectionFilter builds
 * a new instance from the filtered events and keeps the same Source.
 */
namespace Selsatia.Service.Configuration.Event.Args
{
    using System.Collections.Generic;
    using Selsatia.Service.Configuration.Event.Collector;

    public class EventCollection : List<ResourceChangedEventArgs>, IEventCollection
    {
        public EventCollection(EventSource eventSource)
            : base()
        {
            this.Source = eventSource;
        }

        public EventCollection(IEnumerable<ResourceChangedEventArgs> collection, EventSource eventSource)
            : base(collection)
        {
            this.Source = eventSource;
        }

        public EventSource Source { get; private set; }

        /// <summary>
        /// Forwards to List.Add so items can be added through the collection interface.
        /// </summary>
        public void AddItem(ResourceChangedEventArgs item)
        {
            this.Add(item);
        }
    }
}

/*
 * Immutable-looking value holder for a batch of resource-change events, together with their
 * optional source and a timestamp that the constructor converts to UTC.
 */
using System;
using System.Collections.Generic;
using Selsatia.Service.Configuration.Event.Args;
using Selsatia.Service.Configuration.Event.Collector;

namespace Selsatia.Service.Configuration.Assembler.ChangeEvent
{
    public class ChangesEventDocument : IChangesEventDocument
    {
        public ChangesEventDocument(IEnumerable<ResourceChangedEventArgs> events, EventSource? source, DateTime recentTimestamp)
        {
            if (events == null)
            {
                throw new ArgumentNullException("events");
            }

            // Only the constructor converts to UTC; a value assigned later through the setter is
            // stored as given.
            RecentTimestamp = recentTimestamp.ToUniversalTime();
            Source = source;
            Events = events;
        }

        public DateTime RecentTimestamp { get; set; }

        public EventSource? Source { get; set; }

        public IEnumerable<ResourceChangedEventArgs> Events { get; set; }
    }
}

/*
 * Builds ChangesEventDocument instances, either from an explicit event list or from an event
 * collection that also acts as the collector naming the source.
 */
using System;
using System.Collections.Generic;
using Selsatia.Service.Configuration.Event.Args;
using Selsatia.Service.Configuration.Event.Collector;

namespace Selsatia.Service.Configuration.Assembler.ChangeEvent
{
    public class ChangesEventDocumentFactory : IChangesEventDocumentFactory
    {
        public IChangesEventDocument Create(IEnumerable<ResourceChangedEventArgs> events, DateTime recentTimestamp, EventSource source)
        {
            return new ChangesEventDocument(events, source, recentTimestamp);
        }

        public IChangesEventDocument Create(IEventCollection events)
        {
            // The collection must also implement IEventCollector, or the cast throws
            // InvalidCastException. Without a timestamp, DateTime.MinValue is used.
            return new ChangesEventDocument(events, ((IEventCollector)events).Source, DateTime.MinValue);
        }

        public IChangesEventDocument Create(IEventCollection events, DateTime recentTimestamp)
        {
            return new ChangesEventDocument(events, ((IEventCollector)events).Source, recentTimestamp);
        }
    }
}

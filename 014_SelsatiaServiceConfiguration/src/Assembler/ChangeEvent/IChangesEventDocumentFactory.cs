/*
 * Declares three ways to build an IChangesEventDocument: from a plain event sequence with a
 * timestamp and source, or from an IEventCollection with or without a timestamp.
 */
using System;
using System.Collections.Generic;
using Selsatia.BaseSystem.Data;
using Selsatia.Service.Configuration.Event.Args;

namespace Selsatia.Service.Configuration.Assembler.ChangeEvent
{
    public interface IChangesEventDocumentFactory
    {
        IChangesEventDocument Create(
            IEnumerable<ResourceChangedEventArgs> events,
            DateTime recentTimestamp,
            EventSource source);

        IChangesEventDocument Create(IEventCollection events);
        IChangesEventDocument Create(IEventCollection events, DateTime recentTimestamp);
    }
}

/*
 * Takes event collections through HandleEvents and returns timestamped items newer than a given
 * time through GetNewerThan. MaxTimestampDiff exposes a time span.
 */
using System;
using System.Collections.Generic;
using Selsatia.Service.Configuration.Event.Args;

namespace Selsatia.Service.Configuration.Service.ChangesEvent
{
    public interface IEventBuffer
    {
        TimeSpan MaxTimestampDiff { get; }

        void HandleEvents(IEventCollection eventCollection);

        IEnumerable<KeyValuePair<DateTime, EventBufferItem>> GetNewerThan(DateTime than);
    }
}

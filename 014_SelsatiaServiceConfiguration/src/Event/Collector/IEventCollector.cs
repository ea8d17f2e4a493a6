/*
 * Declares a collector of ResourceChangedEventArgs that can also be enumerated, with one
 * EventSource reported for the collector as a whole.
 */
using System.Collections.Generic;
using Selsatia.BaseSystem.Collection.Collector;
using Selsatia.Service.Configuration.Event.Args;

namespace Selsatia.Service.Configuration.Event.Collector
{
    public interface IEventCollector : ICollector<ResourceChangedEventArgs>, IEnumerable<ResourceChangedEventArgs>
    {
        EventSource Source { get; }
    }
}

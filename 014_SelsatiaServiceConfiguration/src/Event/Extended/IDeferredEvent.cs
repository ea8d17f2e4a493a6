/*
 * Extends IEvent so the event also exposes a sequence of its arguments through Events.
 */
using System.Collections.Generic;

namespace Selsatia.Service.Configuration.Event.Extended
{
    public interface IDeferredEvent<TEventArgs> : IEvent<TEventArgs>
    {
        IEnumerable<TEventArgs> Events { get; }
    }
}

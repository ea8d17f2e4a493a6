/*
 * Pairs a .NET event with FireEvent; FireEvent takes an id and arguments, the same two things the
 * Event handlers receive.
 */
using System;
using System.Collections.Generic;

namespace Selsatia.Service.Configuration.Event.Extended
{
    public interface IEventDispatcher<TEventArg>
    {
        event Action<IEventId, IEnumerable<TEventArg>> Event; 
        void FireEvent(IEventId id, params TEventArg[] args);
    }
}

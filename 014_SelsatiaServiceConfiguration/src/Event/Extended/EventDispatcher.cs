/*
 * Holds one multicast event and forwards each FireEvent call, with its id and arguments, to every
 * attached handler. With no handlers attached, the call does nothing.
 */
namespace Selsatia.Service.Configuration.Event.Extended
{
    using System;
    using System.Collections.Generic;

    public class EventDispatcher<TEventArg> : IEventDispatcher<TEventArg>
    {
        public virtual void FireEvent(IEventId id, params TEventArg[] args)
        {
            if (this.Event != null)
            {
                this.Event(id, args);
            }
        }

        public event Action<IEventId, IEnumerable<TEventArg>> Event;
    }
}

/*
 * Describes an identified, disposable event: Publish takes any number of arguments, and each
 * subscriber callback receives the event Id together with the arguments as one sequence.
 */
using System;
using System.Collections.Generic;

namespace Selsatia.Service.Configuration.Event.Extended
{
    public interface IEvent<TEventArgs> : IDisposable
    {
        IEventId Id { get; }

        void Publish(params TEventArgs[] args);

        void Subscribe(Action<IEventId, IEnumerable<TEventArgs>> onNotify);

        void Unsubscribe(Action<IEventId, IEnumerable<TEventArgs>> onNotify);
    }
}

/*
 * Buffers event collections over a time window and returns all of them, or only those newer than a
 * given time.
 */
using Selsatia.Service.Configuration.Event.Args;
using System;

namespace Selsatia.Service.Configuration.Handler.ChangesEvent.EventBuffer
{
    public interface IEventRepository
    {
        TimeSpan BufferWindow { get; }

        void HandleEventCollection(IEventCollection collection);

        IEventCollection GetNewer(DateTime than);

        IEventCollection Get();
    }
}

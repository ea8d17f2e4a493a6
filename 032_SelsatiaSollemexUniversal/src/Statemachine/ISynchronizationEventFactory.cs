/*
 * Wraps a new input event enum value in a SynchronizedEvent.
 */
using System;

namespace Selsatia.Sollemex.Universal.Statemachine
{
    public interface ISynchronizationEventFactory
    {
        SynchronizedEvent Create(Enum newInputEvent);
    }
}

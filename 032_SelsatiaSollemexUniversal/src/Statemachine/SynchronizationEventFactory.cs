/*
 * Creates the SynchronizedEvent that MealyStateMachineAsync queues for each input event. Create
 * forwards to the static CreateStatic, which sets only InputEvent.
 */
using System;
using System.Timers;

namespace Selsatia.Sollemex.Universal.Statemachine
{
    public class SynchronizationEventFactory : ISynchronizationEventFactory
    {
        public static SynchronizedEvent CreateStatic(Enum inputEvent)
        {
            var synchronizedEvent = new SynchronizedEvent { InputEvent = inputEvent };
            return synchronizedEvent;
        }

        public SynchronizedEvent Create(Enum newInputEvent)
        {
            return CreateStatic(newInputEvent);
        }
    }
}

/*
 * Exception raised by the state machine, for example when a transition with an already registered
 * name and start state is added. Every constructor passes straight to Exception.
 */
using System;
using System.Runtime.Serialization;

namespace Selsatia.Sollemex.Universal.Statemachine
{
    public class MealyStateMachineException : Exception
    {
        public MealyStateMachineException() { }
        public MealyStateMachineException(string message) : base(message) { }
        public MealyStateMachineException(string message, Exception innerException) : base(message, innerException) { }

        protected MealyStateMachineException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}

/*
 * Creates asynchronous Mealy transitions from an input event, current state, next state and output
 * function.
 */
using System;
using System.Threading.Tasks;
using Selsatia.Sollemex.Core.GdsApi;

namespace Selsatia.Sollemex.Universal.Statemachine
{
    internal class TransitionFactory : ITransitionFactory
    {
        public IMealyTransitionAsync Create(Enum inputEvent, Enum currentState, Enum next, Func<Task> outputFunction)
        {
            return new MealyTransitionAsync(inputEvent, currentState, next, outputFunction);
        }
    }
}

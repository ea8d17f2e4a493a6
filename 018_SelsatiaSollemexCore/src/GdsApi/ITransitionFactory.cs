/*
 * Builds an asynchronous Mealy transition from an input event, the current state, the next state
 * and an async output function.
 */
using Selsatia.Sollemex.Universal.Statemachine;
using System;
using System.Threading.Tasks;

namespace Selsatia.Sollemex.Core.GdsApi
{
    internal interface ITransitionFactory
    {
        IMealyTransitionAsync Create(Enum inputEvent, Enum currentState, Enum next, Func<Task> outputFunction);
    }
}

/*
 * One transition of a Mealy state machine, named by Name, leading from state Current to state
 * Next, with an async output function to run.
 */
using System;
using System.Threading.Tasks;

namespace Selsatia.Sollemex.Universal.Statemachine
{
    public interface IMealyTransitionAsync
    {
        Enum Name { get; }
        Enum Current { get; }
        Enum Next { get; }
        Func<Task> OutputFunction();
    }
}

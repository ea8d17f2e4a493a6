/*
 * Immutable transition accepted by MealyStateMachineAsync: when event Name arrives in state
 * Current, the machine moves to Next and runs the function that OutputFunction returns.
 */
using System;
using System.Threading.Tasks;

namespace Selsatia.Sollemex.Universal.Statemachine
{
    public class MealyTransitionAsync : IMealyTransitionAsync
    {
        public MealyTransitionAsync(Enum name, Enum current, Enum next, Func<Task> output)
        {
            this.current = current;
            this.next = next;
            this.name = name;
            this.output = output;
        }

        /// <summary>
        /// Supplies a function returning an already completed task. ChangeState's null check
        /// therefore passes, and the output step finishes at once.
        /// </summary>
        public MealyTransitionAsync(Enum name, Enum current, Enum next)
            : this(name, current, next, () => Task.CompletedTask)
        {
        }

        private readonly Enum current;
        public Enum Current => current;

        private readonly Enum next;
        public Enum Next => next;

        private readonly Enum name;
        public Enum Name => name;

        private readonly Func<Task> output;
        public Func<Task> OutputFunction()
        {
            return output;
        }
    }
}

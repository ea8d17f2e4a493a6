/*
 * Immutable description of a synchronous transition: when input Name arrives in state Current, the
 * machine moves to Next and runs Output.
 */
using System;

namespace Selsatia.Sollemex.Universal.Statemachine
{
    public class MealyTransition
    {
        public MealyTransition(Enum name, Enum current, Enum next, Action output)
        {
            this.current = current;
            this.next = next;
            this.name = name;
            this.output = output;
        }

        /// <summary>
        /// Uses an empty action, so Output is never null when this overload is used.
        /// </summary>
        public MealyTransition(Enum name, Enum current, Enum next)
            : this(name, current, next, () => { })
        {
        }

        private readonly Enum current;
        public Enum Current => current;

        private readonly Enum next;
        public Enum Next => next;

        private readonly Enum name;
        public Enum Name => name;

        private readonly Action output;
        public Action Output => output;
    }
}

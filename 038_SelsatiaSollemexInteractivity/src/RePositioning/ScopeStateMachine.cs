/*
 * Declares InScope and OutOfScope states and Enter, Leave and Dropped inputs for a
 * MealyStateMachine; a new instance starts OutOfScope.
 */
using Selsatia.Sollemex.Universal.Statemachine;

namespace Selsatia.Sollemex.Interactivity.RePositioning
{
    public class ScopeStateMachine : MealyStateMachine
    {
        public enum States
        {
            InScope,
            OutOfScope
        }

        public enum InputEvents
        {
            Enter,
            Leave,
            Dropped
        }

        public ScopeStateMachine()
        {
            CurrentState = States.OutOfScope;
        }
    }
}

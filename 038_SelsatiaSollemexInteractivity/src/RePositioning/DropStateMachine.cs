/*
 * Declares three drop states for a MealyStateMachine and starts in Left; it declares no input
 * events of its own.
 */
using Selsatia.Sollemex.Universal.Statemachine;

namespace Selsatia.Sollemex.Interactivity.RePositioning
{
    public class DropStateMachine : MealyStateMachine
    {
        public enum States
        {
            Over,
            Left,
            Enter
        }

        public DropStateMachine()
        {
            CurrentState = States.Left;
        }
    }
}

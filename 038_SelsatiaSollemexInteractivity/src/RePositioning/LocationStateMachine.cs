/*
 * Declares three location states and the Enter, Leave and TimeOut inputs for a MealyStateMachine;
 * a new instance starts in Outside.
 */
using Selsatia.Sollemex.Universal.Statemachine;

namespace Selsatia.Sollemex.Interactivity.RePositioning
{
    public class LocationStateMachine : MealyStateMachine
    {
        public enum States
        {
            Over,
            WaitGoOut,
            Outside
        }

        public enum InputEvents
        {
            Enter,
            Leave,
            TimeOut
        }

        public LocationStateMachine()
        {
            CurrentState = States.Outside;
        }
    }
}

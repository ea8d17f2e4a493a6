/*
 * Mealy state machine with two states, WaitForUiUpdate and Idle; new instances start in
 * WaitForUiUpdate.
 */
using Selsatia.Sollemex.Universal.Statemachine;

namespace Selsatia.Sollemex.Interactivity.RePositioning
{
    public class RasterItemCollectionStateMachine : MealyStateMachine
    {
        public RasterItemCollectionStateMachine() 
        {
            CurrentState = States.WaitForUiUpdate;
        }

        public enum States
        {
            WaitForUiUpdate,
            Idle
        }
    }
}

/*
 * Declares five ghost states and six input events for a MealyStateMachine and starts in Hide.
 */
using Selsatia.Sollemex.Universal.Statemachine;

namespace Selsatia.Sollemex.Interactivity.RePositioning
{
    public class GhostStateMachine : MealyStateMachine
    {
        public enum States
        {
            Show,
            Hide,
            WaitForShow,
            WaitForHide,
            Delay
        }

        public enum InputEvents
        {
            RasterItemIndexChange,
            Hide,
            Show,
            TimeOut,
            Update,
            Enter
        }

        public GhostStateMachine()
        {
            CurrentState = States.Hide;
        }

        /// <summary>
        /// Ready means not waiting: only WaitForHide and WaitForShow return false, so Show, Hide
        /// and Delay all count as ready.
        /// </summary>
        public bool IsReady()
        {
            return !CurrentState.Equals(States.WaitForHide) &&
                   !CurrentState.Equals(States.WaitForShow);
        }
    }
}

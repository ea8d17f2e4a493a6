/*
 * Runs a Mealy-style state machine. Transitions are keyed by input event and start state, and
 * AddTransition rejects a second one with the same pair. ExecuteTransition fires the first match
 * for the current state: it moves to that transition's next state, then runs its output action.
 * Events with no match are ignored without error. Subclasses can hook each state change by
 * overriding ChangeState.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using Selsatia.Sollemex.Universal.Logging;

namespace Selsatia.Sollemex.Universal.Statemachine
{
	public class MealyStateMachine
	{
		private readonly IList<MealyTransition> transitions = new List<MealyTransition>();
		private static readonly log4net.ILog Log = EnUsLogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		public MealyStateMachine()
		{
		}

		/// <summary>
		/// Starts the machine in the given state.
		/// </summary>
		public MealyStateMachine(Enum initialState)
		{
			CurrentState = initialState;
		}

		protected Enum CurrentState { get; set; }

		public override string ToString()
		{
			var strBuilder = new StringBuilder();
			strBuilder.AppendLine(CurrentState.ToString());
			return strBuilder.ToString();
		}

		public virtual void ExecuteTransition(Enum inputEvent)
		{
			// Enum.Equals compares both type and value, so an event from another enum type never
			// matches, even if its underlying number is equal.
			var transition = transitions.FirstOrDefault(t => t.Name.Equals(inputEvent) && t.Current.Equals(CurrentState));
			if (transition == null) return;

			Log.Info($"Executing transition {inputEvent} with connection state {CurrentState}");
			ChangeState(transition);
		}

		public void AddTransition(MealyTransition transition)
		{
			if (transitions.Any(t => t.Name.Equals(transition.Name) && t.Current.Equals(transition.Current)))
				throw new MealyStateMachineException("Transition with Name '' and start state '' already exists!");

			transitions.Add(transition);
		}

		protected virtual void ChangeState(MealyTransition transition)
		{
			// The state is set before Output runs, so an output action that reads or drives the
			// machine sees the new state.
			CurrentState = transition.Next;
			transition.Output();
		}
	}
}

/*
 * Holds one transition as read-only values: the input event, the start and next states, and the
 * action run when it fires. The three-argument constructor supplies a do-nothing action, so Output
 * can be invoked without a null check.
 */
using System;

namespace Selsatia.Sollemex.Interactivity.RePositioning
{
	public class MealyTransition
	{
		private readonly Enum current;
		private readonly Enum next;
		private readonly Enum name;
		private readonly Action output;

		public MealyTransition(Enum name, Enum current, Enum next, Action output)
		{
			this.current = current;
			this.next = next;
			this.name = name;
			this.output = output;
		}

		public MealyTransition(Enum name, Enum current, Enum next) : this(name, current, next, () => { })
		{
		}
	
		public Enum Current => current;

		public Enum Next => next;

		public Enum Name => name;

		public Action Output => output;
	}
}

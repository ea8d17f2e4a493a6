/*
 * Carries the node the debugger is now held at and the node it was held at before.
 */
using System;

namespace Sollemex.LogicModule.Editor.Simulation
{
	public class NextNodeEventArgs : EventArgs
	{
		public string NextNode { get; private set; }

		public string PreviousNode { get; private set; }

		public NextNodeEventArgs(string nextNode, string previousNode)
		{
			this.NextNode = nextNode;
			this.PreviousNode = previousNode;
		}
	}
}

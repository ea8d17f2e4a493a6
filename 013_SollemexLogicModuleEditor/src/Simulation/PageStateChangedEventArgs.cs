/*
 * Carries a page id and the merged graph state that page has just moved to.
 */
using System;
using LogicModule.Engine.Core.Debug;

namespace Sollemex.LogicModule.Editor.Simulation
{
	public class PageStateChangedEventArgs : EventArgs
	{
		public LogicGraphState NewState { get; private set; }

		public string PageId { get; private set; }

		public PageStateChangedEventArgs(string pageId, LogicGraphState newState)
		{
			this.PageId = pageId;
			this.NewState = newState;
		}
	}
}

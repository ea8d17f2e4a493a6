/*
 * Runs the logic graph in a simulation and controls it for debugging: the LogicRuntime calls
 * BeforeExecuting before each node and ReportState when a graph's state changes. BeforeExecuting
 * pauses the shared scheduler at breakpoints or in step mode and raises NextNodeReached. Break,
 * ContinueSimulation, StepEvent and StepNext change Mode and drive the scheduler or raise
 * SteppedNext. Per-graph states are merged into one state per page under a lock, and
 * PageStateChanged is raised when that merged state changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sollemex.LogicModule.Editor.Engine;
using Sollemex.LogicModule.Editor.Utility;
using LogicModule.Engine.Core;
using LogicModule.Engine.Core.Debug;
using LogicModule.Engine.Core.Interfaces;
using LogicModule.Engine.Core.Proxies;
using LogicModule.ObjectModel;

namespace Sollemex.LogicModule.Editor.Simulation
{
	public class Debugger : MarshalByRefObjectDisposableBase, IDebugger, IDebugListener, IDisposable
	{
		/// <summary>
		/// Keyed by page id: Item1 is the page's merged state and Item2 holds the last state
		/// reported for each graph on that page.
		/// </summary>
		private readonly IDictionary<string, Tuple<LogicGraphState, Dictionary<Guid, LogicGraphState>>> pageStates;

		private readonly HashSet<string> breakpoints = new HashSet<string>();

		private readonly SimulationSchedulerService scheduler;

		private readonly EditorTypeManager editorTypeManager;

		/// <summary>
		/// Merged state most recently computed for any page; StepEvent reads it to decide whether
		/// to stop stepping after an exception.
		/// </summary>
		private LogicGraphState graphState;

		/// <summary>
		/// Node held by the last pause; when the runtime offers the same node again, it is allowed
		/// to run.
		/// </summary>
		private string latestSkippedNode;

		public LogicRuntime LogicRuntime { get; private set; }

		public StepMode Mode { get; private set; }

		public event EventHandler<NextNodeEventArgs> NextNodeReached;

		public event EventHandler<PageStateChangedEventArgs> PageStateChanged;

		public event EventHandler SteppedNext;

		/// <summary>
		/// The runtime is created only after the scheduler and type manager fields are set, because
		/// CreateNodeContext passes both to the services it registers. The runtime gets its own
		/// NodeMetadataCache, filled from the list returned by RetrieveCopy.
		/// </summary>
		public Debugger(INodeMetadataCache nodeMetadataCache, SimulationSchedulerService schedulerService, EditorTypeManager editorTypeManager)
		{
			if (nodeMetadataCache == null)
			{
				throw new ArgumentNullException("nodeMetadataCache");
			}
			if (schedulerService == null)
			{
				throw new ArgumentNullException("schedulerService");
			}
			this.pageStates = new Dictionary<string, Tuple<LogicGraphState, Dictionary<Guid, LogicGraphState>>>();
			NodeMetadataCache nodeMetadataCache2 = new NodeMetadataCache();
			nodeMetadataCache2.Update(nodeMetadataCache.RetrieveCopy().ToList());
			this.scheduler = schedulerService;
			this.editorTypeManager = editorTypeManager;
			INodeContextFactory nodeContext = this.CreateNodeContext();
			this.LogicRuntime = new LogicRuntime(nodeContext, new LogicEngineLoggerWrapper(), nodeMetadataCache2, this);
			this.scheduler.Start();
		}

		/// <summary>
		/// Returns true after pausing on a node and false when the node may run. Example: a
		/// breakpoint on "n1" pauses and stores "n1"; the next call with "n1" returns false, and
		/// the node runs. A later node that is not held clears the stored id.
		/// </summary>
		public bool BeforeExecuting(string nodeId)
		{
			if (nodeId == this.latestSkippedNode)
			{
				return false;
			}
			if (this.Mode == StepMode.StepMode || this.breakpoints.Contains(nodeId))
			{
				this.scheduler.Pause();
				this.Mode = StepMode.StepMode;
				// Raised before latestSkippedNode is overwritten, so PreviousNode in the event is
				// the node held at the earlier pause.
				this.FireEvent(nodeId);
				this.latestSkippedNode = nodeId;
				return true;
			}
			this.latestSkippedNode = null;
			return false;
		}

		public void Break()
		{
			this.Mode = StepMode.StepMode;
			this.scheduler.Pause();
		}

		public void ClearAllBreakpoints()
		{
			this.breakpoints.Clear();
		}

		public void ContinueSimulation()
		{
			this.Mode = StepMode.Running;
			this.scheduler.Resume();
			// A null next node tells listeners that no node is held any more.
			this.FireEvent(null);
			this.FireSteppedNextEvent();
		}

		public void DeleteBreakpoint(string nodeId)
		{
			this.breakpoints.Remove(nodeId);
		}

		/// <summary>
		/// A null lease makes this remoting object live with no lease expiry.
		/// </summary>
		public override object InitializeLifetimeService()
		{
			return null;
		}

		public void ReportState(string pageId, Guid graphId, LogicGraphState state)
		{
			lock (this.pageStates)
			{
				Tuple<LogicGraphState, Dictionary<Guid, LogicGraphState>> tuple;
				if (!this.pageStates.TryGetValue(pageId, out tuple))
				{
					// A new page starts with the enum's zero value as its merged state, so the
					// first merged state that differs from it raises PageStateChanged.
					tuple = new Tuple<LogicGraphState, Dictionary<Guid, LogicGraphState>>(0, new Dictionary<Guid, LogicGraphState>());
					this.pageStates.Add(pageId, tuple);
				}
				LogicGraphState logicGraphState;
				if (!tuple.Item2.TryGetValue(graphId, out logicGraphState))
				{
					tuple.Item2.Add(graphId, state);
					// The page state is merged again only when a graph is new or its state has
					// changed; repeated reports of the same state do nothing.
					this.UpdatePageState(pageId, tuple);
				}
				else if (logicGraphState != state)
				{
					tuple.Item2[graphId] = state;
					this.UpdatePageState(pageId, tuple);
				}
			}
		}

		public void SetBreakpoint(string nodeId)
		{
			this.breakpoints.Add(nodeId);
		}

		public void SetSpeed(double factor)
		{
			this.scheduler.SetFactor(factor);
		}

		/// <summary>
		/// From step mode, this only switches to event mode and signals listeners. Otherwise it
		/// signals listeners if the last merged state is Exception, or else runs one queued
		/// scheduler action, if there is one.
		/// </summary>
		public void StepEvent()
		{
			if (this.Mode == StepMode.StepMode)
			{
				this.Mode = StepMode.EventMode;
				this.FireSteppedNextEvent();
				return;
			}
			this.Mode = StepMode.EventMode;
			if (this.graphState == LogicGraphState.Exception)
			{
				this.FireSteppedNextEvent();
				return;
			}
			if (this.scheduler.HasActions)
			{
				this.scheduler.ExecuteNextAction();
			}
		}

		public void StepNext()
		{
			this.FireSteppedNextEvent();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// The scheduler is stopped before the runtime is disposed, so no queued action
				// runs against a disposed runtime.
				this.scheduler.Stop();
				LogicRuntime logicRuntime = this.LogicRuntime;
				if (logicRuntime != null)
				{
					logicRuntime.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		private INodeContextFactory CreateNodeContext()
		{
			INodeContextFactory nodeContextFactory;
			(nodeContextFactory = new NodeContextFactory()).RegisterServiceCreator(typeof(ITypeService), typeof(EditorTypeService), new object[]
			{
				this.editorTypeManager
			});
			nodeContextFactory.RegisterServiceCreator(typeof(IDataPointService), typeof(SimulationGdsService), new object[0]);
			nodeContextFactory.RegisterServiceCreator(typeof(ISchedulerService), typeof(SchedulerDomainProxy), new object[]
			{
				this.scheduler
			});
			nodeContextFactory.RegisterServiceCreator(typeof(IPersistenceService), typeof(global::LogicModule.Engine.Core.Proxies.PersistenceService), new object[]
			{
				new SimulationGdsAdapterPersistence()
			});
			nodeContextFactory.RegisterServiceCreator(typeof(IEditorService), typeof(NullEditorService), new object[0]);
			return nodeContextFactory;
		}

		private void FireEvent(string nodeId)
		{
			if (this.NextNodeReached != null)
			{
				// BeginInvoke runs the handlers asynchronously, so the pausing thread does not
				// wait for them.
				this.NextNodeReached.BeginInvoke(this, new NextNodeEventArgs(nodeId, this.latestSkippedNode), null, null);
			}
		}

		private void FireSteppedNextEvent()
		{
			if (this.SteppedNext != null)
			{
				this.SteppedNext(this, EventArgs.Empty);
			}
		}

		private void OnPageStateChanged(string pageId, Tuple<LogicGraphState, Dictionary<Guid, LogicGraphState>> pageState, LogicGraphState newState)
		{
			this.graphState = newState;
			if (pageState.Item1 != newState)
			{
				// Tuple is immutable, so a new tuple is stored that holds the new merged state and
				// the same per-graph dictionary. This runs inside ReportState's lock, and
				// PageStateChanged handlers also run under that lock.
				this.pageStates[pageId] = new Tuple<LogicGraphState, Dictionary<Guid, LogicGraphState>>(newState, pageState.Item2);
				EventHandler<PageStateChangedEventArgs> pageStateChanged = this.PageStateChanged;
				if (pageStateChanged == null)
				{
					return;
				}
				pageStateChanged(this, new PageStateChangedEventArgs(pageId, newState));
			}
		}

		/// <summary>
		/// Merges graph states by priority Running &gt; Paused &gt; Exception, else Stopped.
		/// Example: {A: Paused, B: Exception} gives Paused; {A: Exception, B: Running} gives
		/// Running.
		/// </summary>
		private void UpdatePageState(string pageId, Tuple<LogicGraphState, Dictionary<Guid, LogicGraphState>> pageState)
		{
			if (pageState.Item2.Any((KeyValuePair<Guid, LogicGraphState> kvp) => kvp.Value == LogicGraphState.Running))
			{
				this.OnPageStateChanged(pageId, pageState, LogicGraphState.Running);
				return;
			}
			if (pageState.Item2.Any((KeyValuePair<Guid, LogicGraphState> kvp) => kvp.Value == LogicGraphState.Paused))
			{
				this.OnPageStateChanged(pageId, pageState, LogicGraphState.Paused);
				return;
			}
			if (pageState.Item2.Any((KeyValuePair<Guid, LogicGraphState> kvp) => kvp.Value == LogicGraphState.Exception))
			{
				this.OnPageStateChanged(pageId, pageState, LogicGraphState.Exception);
				return;
			}
			this.OnPageStateChanged(pageId, pageState, LogicGraphState.Stopped);
		}
	}
}

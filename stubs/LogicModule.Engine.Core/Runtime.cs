// Stand-in for the logic engine's core (LogicModule.Engine.Core, .Debug, .Proxies): runs a page's graphs in an
// application domain per AppDomainId. A value set on an input runs the node; a value set on an output goes on to the
// connected inputs. A debug listener may halt before each node. Not the engine's code; written from the editor's
// calls (013, 016).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting;
using LogicModule.Engine.Core.Debug;
using LogicModule.Engine.Core.Editor;
using LogicModule.Engine.Core.Interfaces;
using LogicModule.Engine.Core.LogicPageModel;
using LogicModule.ObjectModel;
using LogicModule.ObjectModel.TypeSystem;

namespace LogicModule.Engine.Core
{
	/// <summary>
	/// Runs logic graphs: loads their nodes, wires their connections and executes the nodes whose inputs were set.
	/// </summary>
	public class LogicRuntime : MarshalByRefObjectDisposableBase
	{
		private readonly INodeContextFactory nodeContextFactory;
		private readonly ILogger logger;
		private readonly INodeExtractor nodeExtractor;
		private readonly IDebugListener debugListener;
		private readonly Dictionary<int, Tuple<AppDomain, GraphHost>> domains = new Dictionary<int, Tuple<AppDomain, GraphHost>>();
		private readonly Dictionary<string, GraphHost> nodeHosts = new Dictionary<string, GraphHost>();

		public LogicRuntime(INodeContextFactory nodeContextFactory, ILogger logger, INodeExtractor nodeExtractor, IDebugListener debugListener)
		{
			this.nodeContextFactory = nodeContextFactory ?? throw new ArgumentNullException(nameof(nodeContextFactory));
			this.logger = logger;
			this.nodeExtractor = nodeExtractor ?? throw new ArgumentNullException(nameof(nodeExtractor));
			this.debugListener = debugListener;
		}

		/// <summary>
		/// Loads and starts the graphs; a node whose assembly is not known throws <see cref="LogicNodeException"/>.
		/// </summary>
		public void AddLogicGraphs(IEnumerable<LogicGraph> graphs)
		{
			foreach (var graph in graphs)
			{
				var paths = graph.NodeDescriptions.ToDictionary(node => node.Key, node => nodeExtractor.GetNodeAssemblyPath(node.Value.FileId, node.Value.Type, node.Value.Version)
					?? throw new LogicNodeException("No assembly for node " + node.Value));
				var host = GetHost(graph.AppDomainId);
				host.AddGraph(graph, paths);
				foreach (var node in graph.NodeDescriptions)
				{
					nodeHosts[node.Key] = host;
				}
			}
		}

		/// <summary>
		/// The runtime of the node with the id, or null.
		/// </summary>
		public INodeRuntime GetNodeRuntime(string nodeId)
		{
			GraphHost host;
			return nodeHosts.TryGetValue(nodeId, out host) ? host.GetNodeRuntime(nodeId) : null;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				foreach (var domain in domains.Values)
				{
					domain.Item2.Dispose();
					AppDomain.Unload(domain.Item1);
				}
				domains.Clear();
				nodeHosts.Clear();
			}
			base.Dispose(disposing);
		}

		private GraphHost GetHost(int appDomainId)
		{
			Tuple<AppDomain, GraphHost> domain;
			if (!domains.TryGetValue(appDomainId, out domain))
			{
				var appDomain = AssemblyResolver.CreateAppDomain("LogicRuntime" + appDomainId, null);
				var host = (GraphHost)appDomain.CreateInstance(typeof(GraphHost).Assembly.FullName, typeof(GraphHost).FullName, false, BindingFlags.Default, null,
					new object[] { nodeContextFactory.Create(appDomain), logger, debugListener }, null, null).Unwrap();
				domains.Add(appDomainId, domain = Tuple.Create(appDomain, host));
			}
			return domain.Item2;
		}
	}

	/// <summary>
	/// The graphs of one domain, living in it: their nodes, their connections and the queue of nodes to execute.
	/// </summary>
	public class GraphHost : MarshalByRefObjectDisposableBase
	{
		private readonly INodeContext context;
		private readonly ILogger logger;
		private readonly IDebugListener debugListener;
		private readonly Dictionary<string, LogicNodeRuntime> nodes = new Dictionary<string, LogicNodeRuntime>();
		private readonly Dictionary<string, NodeRuntimeProxy> proxies = new Dictionary<string, NodeRuntimeProxy>();
		private readonly Dictionary<string, Tuple<string, Guid>> nodeGraphs = new Dictionary<string, Tuple<string, Guid>>();
		private readonly List<KeyValuePair<NodePort, NodePort>> connections = new List<KeyValuePair<NodePort, NodePort>>();
		private readonly List<string> pending = new List<string>();
		private bool processing;
		private bool halted;

		public GraphHost(IObjectHandle context, ILogger logger, IDebugListener debugListener)
		{
			this.context = (INodeContext)context.Unwrap();
			this.logger = logger;
			this.debugListener = debugListener;
			if (debugListener != null)
			{
				debugListener.SteppedNext += OnSteppedNext;
			}
		}

		public void AddGraph(LogicGraph graph, IDictionary<string, string> assemblyPaths)
		{
			var graphId = Guid.NewGuid();
			lock (pending)
			{
				foreach (var node in graph.NodeDescriptions)
				{
					var runtime = new NodeReflectionData(node.Value.Type, assemblyPaths[node.Key]).CreateNodeRuntime(context, node.Value.Config) as LogicNodeRuntime;
					if (runtime == null)
					{
						throw new LogicNodeException("Node type " + node.Value.Type + " not found in " + assemblyPaths[node.Key]);
					}
					var nodeId = node.Key;
					runtime.ValueChanged += (sender, args) => OnValueChanged(nodeId, args);
					nodes[nodeId] = runtime;
					nodeGraphs[nodeId] = Tuple.Create(graph.PageId, graphId);
				}
				connections.AddRange(graph.Connections);
				foreach (var node in graph.NodeDescriptions)
				{
					nodes[node.Key].Node.Startup();
				}
			}
			debugListener?.ReportState(graph.PageId, graphId, LogicGraphState.Running);
		}

		public INodeRuntime GetNodeRuntime(string nodeId)
		{
			lock (pending)
			{
				NodeRuntimeProxy proxy;
				if (!proxies.TryGetValue(nodeId, out proxy) && nodes.ContainsKey(nodeId))
				{
					proxies.Add(nodeId, proxy = new NodeRuntimeProxy(nodes[nodeId]));
				}
				return proxy;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && debugListener != null)
			{
				debugListener.SteppedNext -= OnSteppedNext;
				foreach (var graph in nodeGraphs.Values.Distinct())
				{
					debugListener.ReportState(graph.Item1, graph.Item2, LogicGraphState.Stopped);
				}
			}
			base.Dispose(disposing);
		}

		private void OnValueChanged(string nodeId, ValueChangedEventArgs args)
		{
			lock (pending)
			{
				var runtime = nodes[nodeId];
				if (runtime.GetPorts(port => port.Name == args.Name && port.InputOrOutput == PortType.Output).Any())
				{
					foreach (var target in connections.Where(c => c.Key.NodeId == nodeId && c.Key.PortName == args.Name).Select(c => c.Value))
					{
						nodes[target.NodeId].SetValue(target.PortName, args.NewValue);
					}
				}
				else if (!pending.Contains(nodeId))
				{
					pending.Add(nodeId);
				}
				Process();
			}
		}

		private void OnSteppedNext(object sender, EventArgs args)
		{
			lock (pending)
			{
				if (halted)
				{
					halted = false;
					Report(pending.FirstOrDefault(), LogicGraphState.Running);
					Process();
				}
			}
		}

		/// <summary>
		/// Executes the queued nodes in turn; the nodes whose inputs they set join the queue.
		/// </summary>
		private void Process()
		{
			if (processing || halted)
			{
				return;
			}
			processing = true;
			try
			{
				while (pending.Count > 0)
				{
					var nodeId = pending[0];
					if (debugListener != null && debugListener.BeforeExecuting(nodeId))
					{
						halted = true;
						Report(nodeId, LogicGraphState.Paused);
						return;
					}
					pending.RemoveAt(0);
					try
					{
						NodeRuntime.Execute(nodes[nodeId].Node);
					}
					catch (Exception ex)
					{
						logger?.LogError(Location.Node, "Node {0} failed: {1}", nodeId, ex.Message);
						Report(nodeId, LogicGraphState.Exception);
					}
				}
			}
			finally
			{
				processing = false;
			}
		}

		private void Report(string nodeId, LogicGraphState state)
		{
			Tuple<string, Guid> graph;
			if (nodeId != null && debugListener != null && nodeGraphs.TryGetValue(nodeId, out graph))
			{
				debugListener.ReportState(graph.Item1, graph.Item2, state);
			}
		}
	}
}

namespace LogicModule.Engine.Core.Debug
{
	public enum LogicGraphState
	{
		Stopped,
		Running,
		Paused,
		Exception
	}

	/// <summary>
	/// Told by the engine before each node runs and of each graph's state; SteppedNext lets a halted engine go on.
	/// </summary>
	public interface IDebugListener
	{
		event EventHandler SteppedNext;

		/// <summary>
		/// True halts the engine before the node until SteppedNext.
		/// </summary>
		bool BeforeExecuting(string nodeId);

		void ReportState(string pageId, Guid graphId, LogicGraphState state);
	}
}

namespace LogicModule.Engine.Core.Proxies
{
	/// <summary>
	/// The scheduler the editor runs a simulation on.
	/// </summary>
	public interface IInternalSchedulerService : ISchedulerService
	{
	}

	/// <summary>
	/// The nodes' scheduler in their domain, handing their actions to a scheduler in another domain.
	/// </summary>
	public class SchedulerDomainProxy : ISchedulerService, INodeContextService
	{
		private readonly IInternalSchedulerService scheduler;

		public SchedulerDomainProxy(IInternalSchedulerService scheduler)
		{
			this.scheduler = scheduler;
		}

		public DateTime Now => scheduler.Now;

		public SchedulerToken InvokeAt(DateTime dueTime, Action action) => scheduler.InvokeAt(dueTime, new Callback(action).Invoke);

		public SchedulerToken InvokeIn(TimeSpan delay, Action action) => scheduler.InvokeIn(delay, new Callback(action).Invoke);

		public bool Remove(SchedulerToken schedulerToken) => scheduler.Remove(schedulerToken);

		private sealed class Callback : MarshalByRefObjectDisposableBase
		{
			private readonly Action action;

			public Callback(Action action)
			{
				this.action = action;
			}

			public void Invoke()
			{
				action();
			}
		}
	}

	/// <summary>
	/// The nodes' persistence on the device's app value store, a value per node type and key.
	/// </summary>
	public class PersistenceService : IPersistenceService, INodeContextService
	{
		private readonly IGdsAdapterPersistence persistence;

		public PersistenceService(IGdsAdapterPersistence persistence)
		{
			this.persistence = persistence;
		}

		public string GetValue(ILogicNode node, string key) => persistence.GetAppValueAsync(GetKey(node, key)).Result;

		public void SetValue(ILogicNode node, string key, string value) => persistence.SetAppValueAsync(GetKey(node, key), value).Wait();

		private static string GetKey(ILogicNode node, string key) => node.GetType().FullName + "/" + key;
	}
}

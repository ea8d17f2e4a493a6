using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LogicModule.Engine.Core;
using LogicModule.Engine.Core.Interfaces;
using LogicModule.Engine.Core.LogicPageModel;
using LogicModule.ObjectModel;
using Prism.Events;
using Xunit;

namespace Sollemex.LogicModule.Editor.Engine.Tests
{
	/// <summary>
	/// The editor's engine loading the node library (LogicModule.Nodes) into the nodes' own application domains.
	/// </summary>
	public class EngineTests
	{
		private const string Version = "1.0";
		private const string AndGate = "LogicModule.Nodes.AndGate";
		private const string NotGate = "LogicModule.Nodes.NotGate";

		private static readonly string NodeAssembly = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LogicModule.Nodes.dll");

		private static KeyValuePair<string, NodeMetadata> Metadata(string type, string assemblyPath = null)
		{
			return new KeyValuePair<string, NodeMetadata>(NodeMetadata.BuildStreamId(type, Version),
				new NodeMetadata { Name = type, Version = Version, AssemblyPath = assemblyPath ?? NodeAssembly });
		}

		private static NodeDescription Description(string id, string type, IDictionary<string, object> config = null)
		{
			return new NodeDescription(id, config) { Type = type, Version = Version };
		}

		/// <summary>
		/// The node context factory as the logic editor module registers it.
		/// </summary>
		private static NodeContextFactory CreateContextFactory(EditorTypeManager typeManager, EditorForNodeService editorService)
		{
			var factory = new NodeContextFactory();
			factory.RegisterServiceCreator(typeof(ITypeService), typeof(EditorTypeService), typeManager);
			factory.RegisterServiceCreator(typeof(IDataPointService), typeof(SimulationGdsService));
			factory.RegisterServiceCreator(typeof(ISchedulerService), typeof(NullSchedulerService));
			factory.RegisterServiceCreator(typeof(IPersistenceService), typeof(global::LogicModule.Engine.Core.Proxies.PersistenceService), new SimulationGdsAdapterPersistence());
			factory.RegisterServiceCreator(typeof(IEditorService), editorService == null ? typeof(NullEditorService) : typeof(EditorForNodeServiceProxy),
				editorService == null ? new object[0] : new object[] { editorService });
			return factory;
		}

		[Fact]
		public void NodeFacadeShowsTheConfiguredPortsAndFollowsTheNodeWhenAPortIsEdited()
		{
			var typeManager = new EditorTypeManager(new GdsTypeService());
			var editorService = new EditorForNodeService();
			using (var runtimeFactory = new EditorNodeRuntimeFactory(CreateContextFactory(typeManager, editorService), typeManager, editorService, new EventAggregator()))
			{
				runtimeFactory.Update(new[] { Metadata(AndGate) });
				var facade = runtimeFactory.CreateNodeFacade(Description("n1", AndGate, new Dictionary<string, object> { { "InputCount", 3 } }));

				Assert.Equal(AndGate, facade.NodeFullName);
				Assert.Equal(new[] { "Input1", "Input2", "Input3", "InputCount" }, facade.Inputs.Select(p => p.Name).OrderBy(n => n));
				Assert.Equal("BINARY", facade.Outputs.Single().PortTypeInstance.Name);

				// The node lives in its own domain: the counter set in the editor reaches it and its new input comes back.
				facade.Inputs.Single(p => p.Name == "InputCount").Value = 4;
				Assert.Contains(facade.Inputs, p => p.Name == "Input4");

				// A value the port can't take is refused, and the next edit still reaches the node.
				Assert.Throws<FormatException>(() => facade.Inputs.Single(p => p.Name == "InputCount").Value = "many");
				facade.Inputs.Single(p => p.Name == "InputCount").Value = 5;
				Assert.Contains(facade.Inputs, p => p.Name == "Input5");
			}
		}

		[Fact]
		public void NodeFacadeCreationFailsForUnknownNodesAndAssemblies()
		{
			var typeManager = new EditorTypeManager(new GdsTypeService());
			var editorService = new EditorForNodeService();
			using (var runtimeFactory = new EditorNodeRuntimeFactory(CreateContextFactory(typeManager, editorService), typeManager, editorService, new EventAggregator()))
			{
				runtimeFactory.Update(new[] { Metadata(AndGate, Path.Combine(Path.GetTempPath(), "missing", "LogicModule.Nodes.dll")), Metadata(NotGate + "X") });

				Assert.Null(runtimeFactory.CreateNodeFacade(Description("n1", NotGate)));
				Assert.Throws<LogicNodeException>(() => runtimeFactory.CreateNodeFacade(Description("n2", AndGate)));
				Assert.Throws<LogicNodeException>(() => runtimeFactory.CreateNodeFacade(Description("n3", NotGate + "X")));
			}
		}

		[Fact]
		public void SimulationRunsAPageOfTwoConnectedNodes()
		{
			var typeManager = new EditorTypeManager(new GdsTypeService());
			var metadata = new NodeMetadataCache();
			metadata.Update(new[] { Metadata(AndGate), Metadata(NotGate) });
			var graph = new LogicGraph { PageId = "page", AppDomainId = 1 };
			graph.Add("and", Description("and", AndGate));
			graph.Add("not", Description("not", NotGate));
			graph.Add(new NodePort("and", "Output"), new NodePort("not", "Input"));

			using (var runtime = new LogicRuntime(CreateContextFactory(typeManager, null), null, metadata, null))
			{
				runtime.AddLogicGraphs(new[] { graph });
				var and = new NodeFacade(runtime.GetNodeRuntime("and"), typeManager.GetPortType, new EditorForNodeService(), Guid.NewGuid(), new EventAggregator());
				var not = new NodeFacade(runtime.GetNodeRuntime("not"), typeManager.GetPortType, new EditorForNodeService(), Guid.NewGuid(), new EventAggregator());

				and.Inputs.Single(p => p.Name == "Input1").Value = true;
				Assert.Equal(true, not.Outputs.Single().Value);

				and.Inputs.Single(p => p.Name == "Input2").Value = true;
				Assert.Equal(false, not.Outputs.Single().Value);
			}
		}

		[Fact]
		public void SimulatedPageStartsWithItsConfigurationNotMarkedAsChanged()
		{
			const string Recognizer = "LogicModule.Nodes.ShortLongPressRecognizer";
			var typeManager = new EditorTypeManager(new GdsTypeService());
			var metadata = new NodeMetadataCache();
			metadata.Update(new[] { Metadata(Recognizer) });
			var graph = new LogicGraph { PageId = "page", AppDomainId = 1 };
			graph.Add("press", Description("press", Recognizer, new Dictionary<string, object> { { "TimeLimit", TimeSpan.FromSeconds(3) } }));

			using (var runtime = new LogicRuntime(CreateContextFactory(typeManager, null), null, metadata, null))
			{
				runtime.AddLogicGraphs(new[] { graph });
				var press = new NodeFacade(runtime.GetNodeRuntime("press"), typeManager.GetPortType, new EditorForNodeService(), Guid.NewGuid(), new EventAggregator());

				// The first press on the page counts: the configured time limit is not taken for a change that drops it.
				press.Inputs.Single(p => p.Name == "Input").Value = true;
				press.Inputs.Single(p => p.Name == "Input").Value = false;
				Assert.Equal(true, press.Outputs.Single(p => p.Name == "WasShortPress").Value);
			}
		}
	}
}

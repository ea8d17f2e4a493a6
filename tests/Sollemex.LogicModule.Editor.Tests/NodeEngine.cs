using System;
using System.Collections.Generic;
using System.IO;
using Autofac;
using Autofac.Core;
using LogicModule.Engine.Core;
using LogicModule.ObjectModel;
using Moq;
using Prism.Events;
using Sollemex.LogicModule.Editor.Engine;
using Sollemex.LogicModule.Editor.Simulation;
using Xunit;

// Each node runtime loads its nodes into an AppDomain of its own; Mono's AppDomain.CreateDomain, run from test classes in
// parallel, fails now and then (NullReferenceException in RemotingServices.GetDomainProxy).
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Sollemex.LogicModule.Editor.Tests
{
	/// <summary>
	/// The logic node engine as LogicEditorModuleRegistry.Load registers it (its Load names WPF types that Mono can't load:
	/// the registrations are replayed), with the real nodes of the node library (LogicModule.Nodes).
	/// </summary>
	internal static class NodeEngine
	{
		public const string AndGate = "LogicModule.Nodes.AndGate";
		public const string NotGate = "LogicModule.Nodes.NotGate";
		public const string Delay = "LogicModule.Nodes.Delay";

		public static void Register(ContainerBuilder builder)
		{
			var typeManager = new EditorTypeManager(new GdsTypeService());
			builder.RegisterInstance(typeManager).As<EditorTypeManager>();
			builder.RegisterType<NodeMetadataCache>().As<INodeMetadataCache>().SingleInstance();
			var editorNodeService = new EditorForNodeService();
			builder.RegisterInstance(editorNodeService);
			var nodeContextFactory = new NodeContextFactory();
			nodeContextFactory.RegisterServiceCreator(typeof(ITypeService), typeof(EditorTypeService), typeManager);
			nodeContextFactory.RegisterServiceCreator(typeof(IDataPointService), typeof(SimulationGdsService));
			nodeContextFactory.RegisterServiceCreator(typeof(ISchedulerService), typeof(NullSchedulerService));
			nodeContextFactory.RegisterServiceCreator(typeof(IPersistenceService), typeof(global::LogicModule.Engine.Core.Proxies.PersistenceService), new NullGdsAdapterPersistence());
			nodeContextFactory.RegisterServiceCreator(typeof(IEditorService), typeof(EditorForNodeServiceProxy), editorNodeService);
			builder.RegisterType<EditorNodeRuntimeFactory>().As<IEditorNodeRuntimeFactory>().WithParameter(new PositionalParameter(0, nodeContextFactory)).WithParameter(new PositionalParameter(1, typeManager)).SingleInstance();
		}

		/// <summary>Registers each mock as the service it mocks.</summary>
		public static void Register(ContainerBuilder builder, params Mock[] mocks)
		{
			foreach (var mock in mocks)
			{
				builder.RegisterInstance(mock.Object).As(mock.GetType().GetGenericArguments()[0]);
			}
		}

		/// <summary>The library entry of a node type in version 1.0 of the node library.</summary>
		public static KeyValuePair<string, NodeMetadata> Metadata(string type) =>
			new KeyValuePair<string, NodeMetadata>(NodeMetadata.BuildStreamId(type, "1.0"),
				new NodeMetadata { Name = type, Version = "1.0", AssemblyPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LogicModule.Nodes.dll") });

		/// <summary>The editor's view of a node that runs in the given runtime.</summary>
		public static NodeFacade Facade(IComponentContext container, LogicRuntime runtime, string nodeId) =>
			new NodeFacade(runtime.GetNodeRuntime(nodeId), container.Resolve<EditorTypeManager>().GetPortType, new EditorForNodeService(), Guid.NewGuid(), new EventAggregator());
	}
}

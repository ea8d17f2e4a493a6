using System;
using System.Collections.Generic;
using System.Linq;
using Autofac;
using LogicModule.Engine.Core;
using LogicModule.Engine.Core.Debug;
using LogicModule.Engine.Core.LogicPageModel;
using Moq;
using Prism.Events;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Reports;
using Selsatia.Sollemex.Universal.Collections;
using Sollemex.LogicModule.Editor.Engine;
using Sollemex.LogicModule.Editor.Models;
using Sollemex.LogicModule.Editor.Reports;
using Sollemex.LogicModule.Editor.Simulation;
using Xunit;

namespace Sollemex.LogicModule.Editor.Tests
{
	/// <summary>
	/// Debugging and the logic report's node data of the logic editor (013) as LogicEditorModuleRegistry registers them (its Load
	/// names WPF types: the registrations are replayed), with Core's services mocked; the simulation runs the real nodes of the
	/// node library. Not loaded under Mono: the report's device and page level (LogicReportSource.InLogicReportSource renders
	/// the diagram through Universal's Dispatch, which names WPF's Application), the choose-data-point filter
	/// (LogicDiagramViewModel) and the logic settings entry (LogicEditorSettingsViewModel: its base observes through WPF's
	/// PropertyChangedEventManager, which Mono leaves unimplemented).
	/// </summary>
	public class LogicEditorDebugAndReportTests : IDisposable
	{
		private const string AndGate = NodeEngine.AndGate;
		private const string NotGate = NodeEngine.NotGate;
		private const string Delay = NodeEngine.Delay;

		private readonly IContainer container;

		public LogicEditorDebugAndReportTests()
		{
			var builder = new ContainerBuilder();
			NodeEngine.Register(builder);
			builder.RegisterType<Debugger>().As<IDebugger>();
			builder.RegisterType<SimulationSchedulerService>().SingleInstance();
			builder.RegisterType<TimeEmitter>().As<ITimeEmitter>().SingleInstance();
			builder.RegisterType<LogicGenericReportSourceFactory>().As<ILogicGenericReportSourceFactory>().SingleInstance();
			builder.RegisterType<Selsatia.Sollemex.Core.Ui.Reports.ReportDataSources.Factories.ReportValueDataSourceFactory>().As<IReportValueDataSourceFactory>();
			builder.RegisterInstance(new EventAggregator()).As<IEventAggregator>();
			builder.RegisterInstance(Mock.Of<Selsatia.Sollemex.Core.Contracts.DataPoints.IFullQualifiedNameFactory>());

			container = builder.Build();
			container.Resolve<INodeMetadataCache>().Update(new[] { AndGate, NotGate, Delay }.Select(NodeEngine.Metadata).ToArray());
		}

		public void Dispose() => container.Dispose();

		private static LogicGraph Graph(string from, string fromType, string to, string toType)
		{
			var graph = new LogicGraph { PageId = "page", AppDomainId = 1 };
			graph.Add(from, new NodeDescription(from, null) { Type = fromType, Version = "1.0" });
			graph.Add(to, new NodeDescription(to, null) { Type = toType, Version = "1.0" });
			graph.Add(new NodePort(from, "Output"), new NodePort(to, "Input"));
			return graph;
		}

		private NodeFacade Facade(IDebugger debugger, string nodeId) => NodeEngine.Facade(container, debugger.LogicRuntime, nodeId);

		/// <summary>
		/// Step mode halts before every node and runs one node a step; event mode runs whole events and steps the paused
		/// simulated clock to the next scheduled action (a delay node's), which then runs.
		/// </summary>
		[Fact]
		public void StepModeRunsANodeAStepAndEventModeJumpsToTheNextScheduledAction()
		{
			using (var debugger = container.Resolve<IDebugger>())
			{
				var states = new List<LogicGraphState>();
				debugger.PageStateChanged += (s, e) => states.Add(e.NewState);
				debugger.LogicRuntime.AddLogicGraphs(new[] { Graph("and", AndGate, "not", NotGate) });
				var and = Facade(debugger, "and");
				var not = Facade(debugger, "not");
				debugger.Break();
				and.Inputs.Single(p => p.Name == "Input1").Value = true;
				Assert.Equal("Running Paused", string.Join(" ", states));
				Assert.Null(and.Outputs.Single().Value);
				debugger.StepNext();
				Assert.Equal(new object[] { false, null }, new[] { and.Outputs.Single().Value, not.Outputs.Single().Value });
				debugger.StepNext();
				Assert.Equal(true, not.Outputs.Single().Value);

				debugger.LogicRuntime.AddLogicGraphs(new[] { Graph("delay", Delay, "not2", NotGate) });
				var delay = Facade(debugger, "delay");
				var scheduler = container.Resolve<SimulationSchedulerService>();
				debugger.StepEvent();
				Assert.Equal(StepMode.EventMode, debugger.Mode);
				var start = scheduler.Now;
				delay.Inputs.Single(p => p.Name == "Input").Value = true;
				Assert.True(scheduler.HasActions);
				Assert.Null(delay.Outputs.Single().Value);
				debugger.StepEvent();
				Assert.Equal(new object[] { TimeSpan.FromSeconds(5), true, false }, new[] { scheduler.Now - start, delay.Outputs.Single().Value, Facade(debugger, "not2").Outputs.Single().Value });
			}
		}

		/// <summary>
		/// The speed factor scales the simulated clock from the moment it is set (and the real wait for a simulated span); the
		/// clock stands while the simulation is paused and goes on from there; a factor that isn't positive is refused.
		/// </summary>
		[Fact]
		public void SpeedFactorScalesTheSimulatedClockWhichStandsWhilePaused()
		{
			var clock = DateTime.UtcNow;
			var emitter = (TimeEmitter)container.Resolve<ITimeEmitter>();
			emitter.NowGetter = () => clock;
			emitter.SyncTime();
			using (var debugger = container.Resolve<IDebugger>())
			{
				var scheduler = container.Resolve<SimulationSchedulerService>();
				var start = scheduler.Now;
				clock = clock.AddSeconds(10);
				debugger.SetSpeed(3);
				clock = clock.AddSeconds(10);
				Assert.Equal(TimeSpan.FromSeconds(40), scheduler.Now - start);
				Assert.Equal(TimeSpan.FromSeconds(10), emitter.GetRealTimeSpan(TimeSpan.FromSeconds(30)));
				debugger.Break();
				clock = clock.AddSeconds(10);
				Assert.Equal(TimeSpan.FromSeconds(40), scheduler.Now - start);
				debugger.ContinueSimulation();
				clock = clock.AddSeconds(10);
				Assert.Equal(TimeSpan.FromSeconds(70), scheduler.Now - start);
				Assert.Throws<ArgumentException>(() => debugger.SetSpeed(0));
			}
		}

		private NodeModel Node(string id, string name, string type)
		{
			var factory = container.Resolve<IEditorNodeRuntimeFactory>();
			factory.Update(container.Resolve<INodeMetadataCache>().RetrieveCopy().ToList());
			return new NodeModel(new IdObject("projects/$p/applications/$a/logic/$l/logicpages/$p1/logicnodes/$" + id)) { Name = name, Version = "1.0", NodeRuntime = NodeModel.CreateNodeRuntime(type, "1.0", null, factory) };
		}

		/// <summary>
		/// What the logic report lists for a node: its name, type and version; its inputs, then its outputs: parameters with
		/// their values shown by type, ports with the node and port they are connected to.
		/// </summary>
		[Fact]
		public void ReportListsANodesParametersByValueAndItsPortsByConnection()
		{
			var gate = Node("g", "Gate", AndGate);
			var wait = Node("w", "Wait", Delay);
			var connections = new SelsatiaObservableCollection<IConnectionModel>(new[] { new ConnectionModel(new IdObject("projects/$p/logicconnections/$c")) { From = "g", FromName = "Output", To = "w", ToName = "Input" } });
			var factory = container.Resolve<ILogicGenericReportSourceFactory>();
			var report = factory.CreateReportSource(wait, Mock.Of<IReportNodeMetaDataModel>(m => m.LocalizedName == "Delay"), new INodeModel[] { gate, wait }, connections);

			Assert.Equal(new[] { "Wait", "", "Delay", "Node Version 1.0", "" }, report.Left.Select(v => v.Value));
			Assert.Equal(new[] { "Inputs=", "ActivateAction=0", "Active=1", "DeactivateAction=Abort", "Delay=0:00:05", "HasReinitialize=No", "HasRestart=No",
				"Input=Connected From Gate Output", "=", "Outputs=", "Output=", "=" }, report.Right.Select(v => v.Value + "=" + v.Value2));

			// An output is listed by its connection once the page stored it as connected.
			gate.NodeRuntime.Outputs.Single().IsConnected = true;
			var gateRows = factory.CreateReportSource(gate, Mock.Of<IReportNodeMetaDataModel>(), new INodeModel[] { gate, wait }, connections).Right.Select(v => v.Value + "=" + v.Value2);
			Assert.Equal(new[] { "Input 1=Not Connected", "Output=Connected To Wait Input" }, gateRows.Where(r => r.StartsWith("Input 1") || r.StartsWith("Output=")));
		}
	}
}

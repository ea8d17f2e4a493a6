using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Autofac;
using LogicModule.Engine.Core;
using LogicModule.Engine.Core.LogicPageModel;
using Moq;
using Prism.Events;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Universal.Infrastructure;
using Sollemex.LogicModule.Editor.Controller;
using Sollemex.LogicModule.Editor.Engine;
using Sollemex.LogicModule.Editor.Models;
using Sollemex.LogicModule.Editor.Simulation;
using Xunit;

namespace Sollemex.LogicModule.Editor.Tests
{
	/// <summary>
	/// The logic editor (013) as LogicEditorModuleRegistry registers it, with the services Core hands in replaced by mocks;
	/// the simulation runs the real nodes of the node library (LogicModule.Nodes).
	/// </summary>
	public class LogicEditorTests : IDisposable
	{
		private const string AndGate = NodeEngine.AndGate;
		private const string NotGate = NodeEngine.NotGate;

		private readonly Mock<IRepository> repository = new Mock<IRepository> { DefaultValue = DefaultValue.Mock };
		private readonly Mock<IAsyncResultNotifier> notifier = new Mock<IAsyncResultNotifier>();
		private readonly Mock<ILogicEditorRepositoryService> pages = new Mock<ILogicEditorRepositoryService>();
		private readonly Mock<IDeviceConstraintsController> constraints = new Mock<IDeviceConstraintsController>();
		private readonly Mock<IPropertyValidator> nameValidator = new Mock<IPropertyValidator>();
		private readonly IContainer container;

		public LogicEditorTests()
		{
			// The registry's Load names WPF types (its views, Window) that Mono can't load: the registrations the jobs
			// need are replayed from it.
			var builder = new ContainerBuilder();
			NodeEngine.Register(builder);
			builder.RegisterType<Debugger>().As<IDebugger>();
			builder.RegisterType<SimulationSchedulerService>().SingleInstance();
			builder.RegisterType<TimeEmitter>().As<ITimeEmitter>().SingleInstance();
			builder.RegisterType<LogicPageManagementController>().As<ILogicPageManagementController>().SingleInstance();
			builder.RegisterType<LogicPageDuplicationController>().As<ILogicPageDuplicationController>();
			builder.RegisterType<GraphController>().As<IGraphController>().SingleInstance();
			builder.RegisterType<Controller.Library.ManifestParserV1>().Keyed<IManifestParser>(1);
			builder.RegisterType<Controller.Library.ManifestParserFactory>().As<IManifestParserFactory>();
			builder.RegisterType<Controller.Library.NodePackageModelFactory>().As<INodePackageModelFactory>();
			builder.RegisterInstance(new Selsatia.Sollemex.Universal.Helper.DotNet45Zip()).As<Selsatia.Sollemex.Universal.Interfaces.Helper.IZipFile>();
			var repositoryFactory = new Mock<IRepositoryFactory>();
			repositoryFactory.Setup(f => f.CreateRepository()).Returns(repository.Object);
			builder.RegisterInstance(repositoryFactory.Object);
			builder.RegisterInstance(new EventAggregator()).As<IEventAggregator>();
			NodeEngine.Register(builder, notifier, pages, constraints, nameValidator);

			container = builder.Build();
		}

		public void Dispose() => container.Dispose();

		[Fact]
		public void SimulationHaltsAtABreakpointAndGoesOnWhenContinued()
		{
			container.Resolve<INodeMetadataCache>().Update(new[] { NodeEngine.Metadata(AndGate), NodeEngine.Metadata(NotGate) });
			var graph = new LogicGraph { PageId = "page", AppDomainId = 1 };
			graph.Add("and", new NodeDescription("and", null) { Type = AndGate, Version = "1.0" });
			graph.Add("not", new NodeDescription("not", null) { Type = NotGate, Version = "1.0" });
			graph.Add(new NodePort("and", "Output"), new NodePort("not", "Input"));

			using (var debugger = container.Resolve<IDebugger>())
			{
				debugger.LogicRuntime.AddLogicGraphs(new[] { graph });
				var and = NodeEngine.Facade(container, debugger.LogicRuntime, "and");
				var not = NodeEngine.Facade(container, debugger.LogicRuntime, "not");
				and.Inputs.Single(p => p.Name == "Input1").Value = true;
				Assert.Equal(true, not.Outputs.Single().Value);

				// The not gate is held at its breakpoint: its output keeps the old value until the simulation goes on.
				debugger.SetBreakpoint("not");
				and.Inputs.Single(p => p.Name == "Input2").Value = true;
				Assert.Equal(StepMode.StepMode, debugger.Mode);
				Assert.Equal(true, not.Outputs.Single().Value);

				debugger.DeleteBreakpoint("not");
				debugger.ContinueSimulation();
				Assert.Equal(StepMode.Running, debugger.Mode);
				Assert.Equal(false, not.Outputs.Single().Value);
			}
		}

		private static Mock<INodeModel> Node(string id, string fileId = "zip")
		{
			var node = new Mock<INodeModel>();
			node.Setup(n => n.Id).Returns(new IdObject(Logic + "/logicpages/$p1/logicnodes/$" + id));
			node.Setup(n => n.CreateNodeDescriptionForCommissioning()).Returns(new NodeDescription(id, null) { Type = AndGate, Version = "1.0", FileId = fileId });
			return node;
		}

		private const string Logic = "projects/$p/applications/$a/logic/$l";

		[Fact]
		public void DuplicatedPagesGetTheirOwnNodesAndConnectionsOnTheTargetDevice()
		{
			var page = new LogicPageModel(new IdObject(Logic + "/logicpages/$p1")) { Name = "Heating", DeviceId = "dev1", IsActive = true };
			page.ReplaceTags(new[] { "floor" });
			var node1 = Node("n1");
			var node2 = Node("n2");
			pages.Setup(r => r.RetrieveById<LogicPageModel>(It.Is<IIdObject>(id => id.UriString == page.Id.UriString))).Returns(page);
			pages.Setup(r => r.RetrieveLogicPageModels()).Returns(new Selsatia.Sollemex.Universal.Collections.SelsatiaObservableCollection<LogicPageModel>(new[] { page }));
			pages.Setup(r => r.RetrieveLogicModel()).Returns(new LogicModel(new IdObject(Logic)));
			pages.Setup(r => r.RetrieveLogicNodeModels(page)).Returns(new[] { node1.Object, node2.Object });
			pages.Setup(r => r.RetrieveLogicConnectionModels(page)).Returns(new Selsatia.Sollemex.Universal.Collections.SelsatiaObservableCollection<ConnectionModel>(new[]
				{ new ConnectionModel(new IdObject(Logic + "/logicpages/$p1/logicconnections/$c1")) { From = "n1", FromName = "Output", To = "n2", ToName = "Input1" } }));
			nameValidator.Setup(v => v.CreateValidValue(It.IsAny<HashSet<string>>(), "Heating")).Returns("Heating (2)");
			var created = new List<IServiceObject>();
			repository.Setup(r => r.Create(It.IsAny<IServiceObject>())).Callback<IServiceObject>(created.Add);

			container.Resolve<ILogicPageManagementController>().Duplicate(new IIdObject[] { page.Id, new IdObject(Logic + "/logicpages/$gone") }, false, "dev2", "LogicPageDuplicated", "LogicPagesDuplicated", "not all");

			var copy = Assert.IsType<LogicPageModel>(created[0]);
			Assert.Equal(new object[] { "Heating (2)", "dev2", true, "floor" }, new object[] { copy.Name, copy.DeviceId, copy.IsActive, copy.Tags.Single() });
			var nodes = created.OfType<NodeModel>().ToArray();
			Assert.Equal(2, nodes.Length);
			Assert.All(nodes, n => Assert.StartsWith(copy.Id.UriString, n.Id.UriString));
			var connection = Assert.Single(created.OfType<ConnectionModel>());
			Assert.Equal(new[] { nodes[0].Id.Id, nodes[1].Id.Id }, new[] { connection.From, connection.To });
			notifier.Verify(n => n.Notify("not all", InfoMessageEventLevel.Warning));
			constraints.Verify(c => c.CalculateAndUpdateMemoryFootprintForDevice("dev2", repository.Object));
			repository.Verify(r => r.SaveChanges("LogicPageDuplicated", It.Is<LocalizationElement[]>(names => names.Single().ToString() == "Heating (2)")));
		}

		/// <summary>
		/// The data point reports ask which data points the logic pages use: a node whose package is gone (no runtime) is
		/// passed over, and the nodes that run still count.
		/// </summary>
		[Fact]
		public void DataPointsUsedOnLogicPagesAreFoundPastANodeWithoutRuntime()
		{
			var used = Mock.Of<Selsatia.Sollemex.Core.Contracts.DataPoints.IDataPointModel>(d => d.Id == new IdObject("projects/$p/datapoints/$d1"));
			var unused = Mock.Of<Selsatia.Sollemex.Core.Contracts.DataPoints.IDataPointModel>(d => d.Id == new IdObject("projects/$p/datapoints/$d2"));
			var runtime = Mock.Of<INodeFacade>(f => f.Inputs == new System.Collections.ObjectModel.ObservableCollection<IPortModel> { Mock.Of<IPortModel>(p => p.SourceEntity == used) }
				&& f.Outputs == new System.Collections.ObjectModel.ObservableCollection<IPortModel>());
			var application = Mock.Of<IApplicationModel>(a => a.Type == ApplicationType.Logic);
			repository.Setup(r => r.GetCollection<IApplicationModel>(It.IsAny<string>())).Returns(new Selsatia.Sollemex.Universal.Collections.SelsatiaObservableCollection<IApplicationModel>(new[] { application }));
			repository.Setup(r => r.GetChildren<LogicModel>(application, Selsatia.Sollemex.Universal.Types.QualifiedName.Logic)).Returns(new[] { new LogicModel(new IdObject(Logic)) });
			repository.Setup(r => r.GetChildren<LogicPageModel>(It.IsAny<LogicModel>(), Selsatia.Sollemex.Universal.Types.QualifiedName.LogicPages)).Returns(new[] { new LogicPageModel(new IdObject(Logic + "/logicpages/$p1")) });
			repository.Setup(r => r.GetChildren<INodeModel>(It.IsAny<LogicPageModel>(), Selsatia.Sollemex.Universal.Types.QualifiedName.LogicNodes))
				.Returns(new[] { Node("gone").Object, Mock.Of<INodeModel>(n => n.NodeRuntime == runtime) });
			var repositories = Mock.Of<IRepositoryFactory>(f => f.CreateRepository(null) == repository.Object);

			Assert.Equal(new[] { used }, new LogicModuleDataPointUsedByController(Mock.Of<INodeLibraryController>(), repositories).GetUsedObjects(new[] { used, unused }));
		}

		/// <summary>
		/// A node read from the service finds the data point on its input, which is saved as a link relative to the project.
		/// </summary>
		[Fact]
		public void LoadedNodeFindsTheDataPointItsInputWasSavedWith()
		{
			var input = new Mock<IPortModel>().SetupAllProperties();
			input.Object.Name = "Input1";
			var runtime = Mock.Of<INodeFacade>(f => f.Inputs == new System.Collections.ObjectModel.ObservableCollection<IPortModel> { input.Object } && f.Outputs == new System.Collections.ObjectModel.ObservableCollection<IPortModel>());
			var dataPoint = Mock.Of<IServiceObject>(d => d.Id == new IdObject("projects/$p/datapoints/$d1"));
			repository.Setup(r => r.GetById<IServiceObject>(It.Is<IIdObject>(id => id.UriString == "projects/$p/datapoints/$d1"))).Returns(dataPoint);
			var parser = new LogicNodeParser(e => new Selsatia.Sollemex.Core.XmlInterpreter(e), null, Mock.Of<IEditorNodeRuntimeFactory>(f => f.CreateNodeFacade(It.IsAny<NodeDescription>()) == runtime),
				new Lazy<IRepositoryFactory>(container.Resolve<IRepositoryFactory>), new Lazy<IDataPointFactory>(Mock.Of<IDataPointFactory>), container.Resolve<EditorTypeManager>());
			XNamespace c = XmlNamespace.Configuration;

			parser.Create(new SimpleSyndicationItem { Id = new IdObject(Logic + "/logicpages/$p1/logicnodes/$n1"), Content = new XElement(c + "LogicNode", new XElement(c + "Type", AndGate), new XElement(c + "Version", "1.0"),
				new XElement(c + "Inputs", new XElement(c + "Parameter", new XAttribute("Name", "Input1"), new XAttribute("Type", "datapoint"), new XAttribute("EntityId", "/datapoints/$d1")))) });

			Assert.Same(dataPoint, input.Object.SourceEntity);
		}

		[Fact]
		public void CommissioningStoresChangedGraphsAndKeepsTheFilesOfUnchangedOnes()
		{
			var page = new LogicPageModel(new IdObject(Logic + "/logicpages/$p1")) { Name = "Heating", IsActive = true };
			repository.Setup(r => r.GetChildren<INodeModel>(page, Selsatia.Sollemex.Universal.Types.QualifiedName.LogicNodes)).Returns(new[] { Node("n1").Object, Node("n2").Object, Node("n3", "other").Object });
			repository.Setup(r => r.GetChildren<ConnectionModel>(page, Selsatia.Sollemex.Universal.Types.QualifiedName.LogicConnections)).Returns(new[] { new ConnectionModel(new IdObject(Logic + "/logicconnections/$c")) { From = "n1", FromName = "Output", To = "n2", ToName = "Input1" } });
			var controller = container.Resolve<IGraphController>();

			var graphs = controller.CreateGraphsForCommissioning(repository.Object, new[] { page });
			Assert.Equal(2, graphs.Count);
			Assert.Equal(new[] { "n1", "n2" }, graphs.Select(g => g.Value.NodeDescriptions.Keys.OrderBy(k => k).ToArray()).Single(ids => ids.Length == 2));

			var used = new System.Collections.ObjectModel.Collection<string>();
			var zips = new Dictionary<string, AssemblyZipMetadata> { { "zip", new AssemblyZipMetadata() }, { "other", new AssemblyZipMetadata() } };
			var serialized = controller.SplitGraphs(graphs, used, zips);
			Assert.Equal(new[] { "other", "zip" }, used.Distinct().OrderBy(u => u));
			Assert.Equal(new[] { 1 }, zips["zip"].AppDomains);

			// A graph already on the device keeps its file; the file of a graph no longer there is deleted.
			var unchanged = new GraphMetadata { Hash = serialized[0].Key.Hash, Uri = new Uri(Logic + "/files/$old1", UriKind.Relative) };
			var stale = new GraphMetadata { Hash = "gone", Uri = new Uri(Logic + "/files/$old2", UriKind.Relative) };
			var staleFile = new FileModel(new IdObject(stale.Uri.OriginalString));
			repository.Setup(r => r.GetById<FileModel>(It.Is<IIdObject>(id => id.UriString == stale.Uri.OriginalString))).Returns(staleFile);
			controller.UpdateRepository(new[] { unchanged, stale }, serialized, repository.Object, Logic);

			Assert.Equal(unchanged.Uri, serialized[0].Key.Uri);
			repository.Verify(r => r.Create(It.Is<FileModel>(f => f.Data == serialized[1].Value)));
			repository.Verify(r => r.Create(It.IsAny<IServiceObject>()), Times.Once);
			repository.Verify(r => r.Delete(staleFile));
		}

		/// <summary>
		/// Nodes of two packages deleted together, with no other node of either package left: both packages' file containers go.
		/// </summary>
		[Fact]
		public void NodesOfTwoPackagesDeletedTogetherDeleteBothFileContainers()
		{
			pages.Setup(r => r.RetrieveLogicPageModels()).Returns(new Selsatia.Sollemex.Universal.Collections.SelsatiaObservableCollection<LogicPageModel>(new[] { new LogicPageModel(new IdObject(Logic + "/logicpages/$p1")) }));
			repository.Setup(r => r.GetCollection<INodeModel>(It.IsAny<string>())).Returns(new Selsatia.Sollemex.Universal.Collections.SelsatiaObservableCollection<INodeModel>());
			pages.Setup(r => r.RetrieveFileContainer(It.IsAny<string>())).Returns((string id) => new FileContainerModel(new IdObject(Logic + "/filecontainers/$" + id)));
			var deleted = new List<string>();
			repository.Setup(r => r.Delete(It.IsAny<FileContainerModel>())).Callback<FileContainerModel>(c => deleted.Add(c.Id.Id));

			new FileContainerController(pages.Object, null).DeleteFileContainer(repository.Object, new IServiceObject[]
				{ Mock.Of<INodeModel>(n => n.Id == new IdObject(Logic + "/logicpages/$p1/logicnodes/$n1") && n.FileContainerId == "gates"),
				  Mock.Of<INodeModel>(n => n.Id == new IdObject(Logic + "/logicpages/$p1/logicnodes/$n2") && n.FileContainerId == "timers") });

			Assert.Equal(new[] { "gates", "timers" }, deleted);
		}

		/// <summary>
		/// A deleted page's packages that a page left still uses keep their file containers, each of them.
		/// </summary>
		[Fact]
		public void DeletedPageKeepsTheFileContainersThatAPageLeftStillUses()
		{
			var deletedPage = new LogicPageModel(new IdObject(Logic + "/logicpages/$p1"));
			pages.Setup(r => r.RetrieveLogicPageModels()).Returns(new Selsatia.Sollemex.Universal.Collections.SelsatiaObservableCollection<LogicPageModel>(new[] { deletedPage, new LogicPageModel(new IdObject(Logic + "/logicpages/$p2")) }));
			repository.Setup(r => r.GetCollection<INodeModel>(It.IsAny<string>())).Returns(() => new Selsatia.Sollemex.Universal.Collections.SelsatiaObservableCollection<INodeModel>(new[]
				{ Mock.Of<INodeModel>(n => n.FileContainerId == "gates"), Mock.Of<INodeModel>(n => n.FileContainerId == "timers") }));

			new FileContainerController(pages.Object, null).DeleteFileContainer(repository.Object, new IServiceObject[] { deletedPage });

			repository.Verify(r => r.Delete(It.IsAny<FileContainerModel>()), Times.Never);
		}

		/// <summary>
		/// The manifest's package format version picks its parser: a package of a format the editor doesn't know is refused.
		/// (The manifest's node list is left out: Mono's JavaScriptSerializer can't fill the model's Collection.)
		/// </summary>
		[Fact]
		public void NodePackageIsReadByTheParserOfItsManifestFormat()
		{
			var factory = container.Resolve<INodePackageModelFactory>();
			string Package(string format)
			{
				var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".zip");
				using (var zip = System.IO.Compression.ZipFile.Open(file, System.IO.Compression.ZipArchiveMode.Create))
				using (var manifest = new StreamWriter(zip.CreateEntry("Manifest.json").Open()))
				{
					manifest.Write("{\"PackageFormatVersion\":\"" + format + "\",\"Version\":\"2.1\",\"Assembly\":\"Gates.dll\"}");
				}

				return file;
			}

			var package = factory.ParseManifestFromZip(Package("1.0"));
			Assert.Equal(new[] { "Gates", "2.1" }, new[] { package.Name, package.Version });
			Assert.Null(factory.ParseManifestFromZip(Package("2.0")));
		}
	}
}

using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Autofac;
using LogicModule.Engine.Core;
using Moq;
using Prism.Events;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Licensing;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Universal.FileDialog;
using Selsatia.Sollemex.Universal.Infrastructure;
using Sollemex.LogicModule.Editor.Controller;
using Sollemex.LogicModule.Editor.Controller.Library;
using Sollemex.LogicModule.Editor.Contracts.Public;
using Sollemex.LogicModule.Editor.Engine;
using Sollemex.LogicModule.Editor.Models;
using Sollemex.LogicModule.Editor.Utility;
using Sollemex.LogicModule.Editor.ViewModels;
using Sollemex.LogicModule.Editor.ViewModels.Container;
using Xunit;
using IPhysicalDeviceModel = Selsatia.Sollemex.Core.Contracts.Device.IPhysicalDeviceModel;
using Resources = Sollemex.LogicModule.Editor.Properties.Resources;

namespace Sollemex.LogicModule.Editor.Tests
{
	/// <summary>
	/// Page editing and the node library of the logic editor (013) as LogicEditorModuleRegistry registers them, with the
	/// services Core hands in replaced by mocks. The node's library entry (NodeMetadataModel, and INodeMetadataModel, which
	/// names WPF's BitmapImage) and the port and diagram view models (WPF fields and weak event managers) don't load under
	/// Mono: the tests run the library import and its screen, the node runtimes, and the type, flash size and licence rules.
	/// </summary>
	public class LogicEditorEditingTests : IDisposable
	{
		private const string AndGate = NodeEngine.AndGate;
		private const string Delay = NodeEngine.Delay;

		private readonly Mock<IRepository> repository = new Mock<IRepository> { DefaultValue = DefaultValue.Mock };
		private readonly Mock<ILogicEditorRepositoryService> pages = new Mock<ILogicEditorRepositoryService>();
		private readonly Mock<ILicenseModelService> licences = new Mock<ILicenseModelService>();
		private readonly Mock<IAsyncResultNotifier> notifier = new Mock<IAsyncResultNotifier>();
		private readonly Mock<IOpenFileDialog> fileDialog = new Mock<IOpenFileDialog>();
		private readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
		private readonly IContainer container;

		public LogicEditorEditingTests()
		{
			// The registry's Load names WPF types that Mono can't load: the registrations the jobs need are replayed from it.
			var builder = new ContainerBuilder();
			NodeEngine.Register(builder);
			builder.RegisterType<ManifestParserV1>().Keyed<IManifestParser>(1);
			builder.RegisterType<ManifestParserFactory>().As<IManifestParserFactory>();
			builder.RegisterType<NodeLibraryController>().As<INodeLibraryController>().SingleInstance();
			builder.RegisterType<NodePackageModelFactory>().As<INodePackageModelFactory>();
			builder.RegisterType<ExpertModeService>().As<IExpertModeService>();
			builder.RegisterType<NodeLibraryControllerResultHandler>().As<INodeLibraryControllerResultHandler>();
			builder.RegisterType<LicenseServiceResultHandler>().As<ILicenseServiceResultHandler>();
			builder.RegisterType<Controller.Container.NodePackageContainerService>().As<INodePackageContainerService>();
			builder.RegisterType<Licensing.LogicNodeLicenseInformationProvider>().As<ILogicNodeLicenseInformationProvider>().SingleInstance();
			builder.RegisterType<Licensing.NodeLicenseInformation>().As<ILicenseInformation>();
			builder.RegisterType<Licensing.LogicNodeLicenseItemViewModel>().As<ILogicNodeLicenseItemViewModel>();
			builder.RegisterInstance(new Selsatia.Sollemex.Universal.Helper.DotNet45Zip()).As<Selsatia.Sollemex.Universal.Interfaces.Helper.IZipFile>();
			// The node library's screen: its view (LogicNodeManagementView) takes this view model.
			builder.RegisterType<LogicNodeManagementViewModel>();
			// Core's registrations the licence rules use.
			builder.RegisterType<Selsatia.Sollemex.Core.Licensing.Services.LicenseInformationHelper>().As<ILicenseInformationHelper>();
			builder.RegisterType<Selsatia.Sollemex.Core.Licensing.LicenseInformationResult>().As<ILicenseInformationResult>();
			var repositoryFactory = new Mock<IRepositoryFactory>();
			repositoryFactory.Setup(f => f.CreateRepository()).Returns(repository.Object);
			builder.RegisterInstance(repositoryFactory.Object);
			builder.RegisterInstance(new EventAggregator()).As<IEventAggregator>();
			NodeEngine.Register(builder, pages, licences, notifier, fileDialog, new Mock<ICurrentProjectProvider>(), new Mock<INewWindowManager>(), new Mock<IDialogBase>(),
				new Mock<Selsatia.Sollemex.Core.Contracts.Device.IDevicesCollectionProvider>());

			container = builder.Build();
			container.Resolve<INodeLibraryController>().Initialize(Path.Combine(folder, "download"), Path.Combine(folder, "nodes"));
		}

		public void Dispose()
		{
			container.Dispose();
			Directory.Delete(folder, true);
		}

		/// <summary>
		/// A node package: its manifest (without the node list, which Mono's serializer can't fill: its entries are
		/// NodeMetadataModel) and its assembly; further entries as given.
		/// </summary>
		private string Zip(string name, string manifest, params string[] entries)
		{
			var file = Path.Combine(Directory.CreateDirectory(Path.Combine(folder, Guid.NewGuid().ToString())).FullName, name);
			using (var zip = ZipFile.Open(file, ZipArchiveMode.Create))
			{
				foreach (var entry in (manifest == null ? new string[0] : new[] { "Manifest.json", "Gates.dll" }).Concat(entries))
				{
					if (File.Exists(entry))
					{
						zip.CreateEntryFromFile(entry, Path.GetFileName(entry));
						continue;
					}

					using (var writer = new StreamWriter(zip.CreateEntry(entry).Open()))
					{
						writer.Write(entry == "Manifest.json" ? manifest : entry);
					}
				}
			}

			return file;
		}

		private string Package(string version) =>
			Zip("Gates" + version + ".zip", "{\"PackageFormatVersion\":\"1.0\",\"Version\":\"" + version + "\",\"Assembly\":\"Gates.dll\"}");

		[Fact]
		public void ImportedNodePackageGoesIntoItsVersionFolderAndIsReportedOnce()
		{
			var screen = container.Resolve<LogicNodeManagementViewModel>();
			licences.Setup(l => l.Add(It.IsAny<Stream[]>())).Returns(Mock.Of<ILicenseAddResult>(r => r.Status == LicenseAddResultEnum.Success && r.Content == new ILicenseModel[0]));
			void Import(string file)
			{
				fileDialog.Setup(d => d.ShowDialog()).Returns(true);
				fileDialog.Setup(d => d.FileNames).Returns(new[] { file });
				screen.AddLogicNodesCommand.Execute(false);
			}

			Import(Package("1.0"));
			Assert.True(File.Exists(Path.Combine(folder, "nodes", "Gates", "1.0", "Gates.dll")));
			notifier.Verify(n => n.Notify(It.Is<string>(m => m.EndsWith("Gates Version: 1.0")), InfoMessageEventLevel.Information));

			// The same version again is refused as already there; a new version gets its own folder.
			Import(Package("1.0"));
			notifier.Verify(n => n.Notify(Resources.ItemsAlreadyExist, InfoMessageEventLevel.Information));
			Import(Package("1.1"));
			Assert.True(File.Exists(Path.Combine(folder, "nodes", "Gates", "1.1", "Gates.dll")));
		}

		/// <summary>
		/// A bundle's licence files go to the licence service, its node packages to the library, a package without a
		/// manifest is reported failed; forcing a package that exists replaces its folder.
		/// </summary>
		[Fact]
		public void BundlesAreSortedAndAForcedPackageReplacesTheOldVersion()
		{
			var handed = new List<Stream[]>();
			licences.Setup(l => l.Add(It.IsAny<Stream[]>())).Callback<Stream[]>(handed.Add).Returns(Mock.Of<ILicenseAddResult>());
			var bundle = Zip("Bundle.zip", null, "Gates.lic", Package("2.0"), Zip("Broken.zip", null, "readme.txt"));

			var result = container.Resolve<INodePackageContainerService>().TryAddFiles(new[] { bundle }).NodeExtractionResult;
			Assert.Single(Assert.Single(handed));
			Assert.Equal("Gates Version: 2.0", Assert.Single(result.SucceededPackages).ToString());
			Assert.Equal(ExtractZipFileResultReasonEnum.Exception, Assert.Single(result.FailedPackages).Reason);

			var stale = Path.Combine(folder, "nodes", "Gates", "2.0", "stale.dll");
			File.WriteAllText(stale, "");
			var again = container.Resolve<INodePackageContainerService>().TryAddFiles(new[] { Package("2.0") }).NodeExtractionResult;
			var refused = Assert.Single(again.FailedPackages);
			Assert.Equal(ExtractZipFileResultReasonEnum.AlreadyExists, refused.Reason);
			var forced = Assert.Single(container.Resolve<INodeLibraryController>().ForceAddFiles(new[] { refused.NodePackageModel }).SucceededPackages);
			Assert.Equal(ExtractZipFileResultReasonEnum.AlreadyExists, forced.Reason);
			Assert.False(File.Exists(stale));
		}

		/// <summary>
		/// A project's node package whose archive breaks off while unpacking (its last file's data damaged) leaves no folder
		/// behind, so the next download unpacks the package whole instead of taking the broken folder for it.
		/// </summary>
		[Fact]
		public void PackageThatFailsToUnpackIsUnpackedWholeOnTheNextDownload()
		{
			var good = File.ReadAllBytes(Zip("Gates.zip", "{}", "Gates.xml"));
			var damaged = (byte[])good.Clone();
			var last = Enumerable.Range(0, damaged.Length - 4).Last(i => damaged[i] == 'P' && damaged[i + 1] == 'K' && damaged[i + 2] == 3 && damaged[i + 3] == 4);
			damaged[last + 30 + BitConverter.ToUInt16(damaged, last + 26) + BitConverter.ToUInt16(damaged, last + 28)] = 0xFF;
			repository.SetupSequence(r => r.GetFileStream(It.IsAny<string>())).Returns(new MemoryStream(damaged)).Returns(new MemoryStream(good));
			var package = new FileContainerModel(new IdObject("projects/$p/applications/$a/logic/$l/filecontainers/$f")) { FileName = "Gates", FileVersion = "1.0", FileUri = "files/$f" };
			var projectNodes = Path.Combine(folder, "project");

			Assert.ThrowsAny<Exception>(() => package.Download(projectNodes, repository.Object));
			package.Download(projectNodes, repository.Object);
			Assert.Equal("Gates.xml", File.ReadAllText(Path.Combine(projectNodes, "Gates", "1.0", "Gates.xml")));
		}

		/// <summary>
		/// A node runtime as the page creates one for a node added from the library (NodeModel's constructor), after the
		/// library handed the node's assembly to the runtime factory.
		/// </summary>
		private INodeFacade Runtime(string type)
		{
			var factory = container.Resolve<IEditorNodeRuntimeFactory>();
			factory.Update(new[] { NodeEngine.Metadata(type) });
			return NodeModel.CreateNodeRuntime(type, "1.0", null, factory);
		}

		/// <summary>
		/// A connection's input takes the most specialized type it shares with the output (TypeInferenceHelper's rule);
		/// ports of unrelated types share only ANY and don't fit either way (LogicPortViewModel.CheckType's rule).
		/// </summary>
		[Fact]
		public void NodeFromTheLibraryGetsTypedPortsAndAConnectionTakesTheSharedType()
		{
			var output = Runtime(AndGate).Outputs.Single();
			var delay = Runtime(Delay);
			var input = delay.Inputs.Single(p => p.Name == "Input");
			var time = delay.Inputs.Single(p => p.Name == "Delay");

			var inferred = PortTypeHelper.GetMostSpecializedSharedType(new[] { input.MinimalPortType ?? input.PortTypeInstance, output.EffectivePortType });
			Assert.Equal(new object[] { "BINARY", false }, new object[] { inferred.Item1.Name, inferred.Item2 });
			var unrelated = PortTypeHelper.GetMostSpecializedSharedType(new[] { time.PortTypeInstance, output.EffectivePortType });
			Assert.Equal(new object[] { "ANY", true }, new object[] { unrelated.Item1.Name, unrelated.Item2 });
			Assert.False(time.PortTypeInstance.IsAssignableTo(output.EffectivePortType) || output.EffectivePortType.IsAssignableTo(time.PortTypeInstance));
		}

		/// <summary>
		/// The device's flash use counts each package by its assembly and the dependent files that exist, in KB.
		/// </summary>
		[Fact]
		public void PackageFlashSizeCountsItsAssemblyAndExistingDependentFiles()
		{
			File.WriteAllBytes(Path.Combine(folder, "Gates.dll"), new byte[2048]);
			File.WriteAllBytes(Path.Combine(folder, "Gates.xml"), new byte[1024]);
			var package = new NodePackageModel { Folder = folder, Assembly = "Gates.dll", DependentFiles = new System.Collections.ObjectModel.Collection<string> { "Gates.xml", "gone.xml" } };
			Assert.Equal(3.0, package.FlashSize);
			Assert.Equal(0.0, new NodePackageModel { Folder = folder, Assembly = "other.dll" }.FlashSize);
		}

		/// <summary>
		/// The licence rule of a node (LogicNodeLicenseStatusService's decision): licences count only when they are the
		/// node package's (vendor, domain, feature from its assembly name); another's, or an expired one, leaves the node
		/// unlicensed.
		/// </summary>
		[Theory]
		[InlineData("Vendor.Logic.Gates", -1, LicensingStatusType.Expired)]
		[InlineData("Vendor.Logic.Other", 100, LicensingStatusType.NotExisting)]
		public void NodeStaysUnlicensedWithoutAValidLicenceOfItsPackage(string licensed, int validForDays, LicensingStatusType expected)
		{
			var node = new Licensing.NodeLicenseInformation(new NodePackageModel { Assembly = "Vendor.Logic.Gates.dll" });
			var held = new[] { Mock.Of<ILicenseModel>(l => l.Vendor == licensed.Split('.')[0] && l.Domain == licensed.Split('.')[1] && l.Feature == licensed.Split('.')[2] && l.ValidTo == DateTime.Today.AddDays(validForDays)) };

			var result = container.Resolve<ILogicNodeLicenseInformationProvider>().GetLicenseInformationIgnoringCount(Mock.Of<IPhysicalDeviceModel>(), null, held.Where(node.IsMatch).ToArray());
			Assert.Equal(expected, result.Status);
		}
	}
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Autofac;
using Autofac.Builder;
using Autofac.Core;
using Moq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Assistant;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Dialogs;
using Selsatia.Sollemex.Core.Contracts.Discovery;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.Package.DeviceFeatures;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings.ViewModels;
using Selsatia.Sollemex.Core.Contracts.SlotDefinitions;
using Selsatia.Sollemex.Core.EndUserDoc.Report;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.Services;
using Selsatia.Sollemex.Modules.SelsatiaDevice.DeviceCatalog.ViewModels;
using Selsatia.Sollemex.Modules.SyriTro.Assistant;
using Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps.ComponentAndConsumerConfiguration;
using Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps.ComponentsAndConsumer;
using Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps;
using Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps.General;
using Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps.SceneConfiguration;
using Selsatia.Sollemex.Modules.SyriTro.Commissioning;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Models;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.ViewModels;
using Selsatia.Sollemex.Modules.SyriTro.Operations;
using Selsatia.Sollemex.Modules.SyriTro.Services;
using Selsatia.Sollemex.Modules.SyriTro.ViewModels;
using Selsatia.Sollemex.Modules.Visualization.Contracts.Service;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;
using Selsatia.Sollemex.Universal.Types;
using Xunit;
using IResult = Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps.ComponentAndConsumerConfiguration.IResult;

namespace Selsatia.Sollemex.Modules.SyriTro.Tests
{
	/// <summary>
	/// The SyriTro module (035): its tiles and its assistant as SyriTroModuleRegistry registers
	/// them. The registry's Load names the WPF views in every group, which Mono can't compile, so the registrations the
	/// jobs need are replayed here; what Core and the other modules hand in is a mock (a loose one for every interface
	/// left open). Not run under Mono: the library tab's view model (it sorts through WPF's CollectionViewSource), the
	/// component side bar's (its base, Core.Ui's GenericSidebarViewModel, holds PresentationCore types) and the dialogs
	/// (the dialog service names WPF's Window).
	/// </summary>
	public class SyriTroTests
	{
		private readonly Mock<ICurrentProjectProvider> projectProvider = new Mock<ICurrentProjectProvider>();
		private readonly Mock<IDevicesCollectionProvider> devices = new Mock<IDevicesCollectionProvider>();
		private readonly Mock<IDialogBase> messageDialog = new Mock<IDialogBase>();
		private readonly ContainerBuilder builder = new ContainerBuilder();
		private IContainer container;

		public SyriTroTests()
		{
			// SyriTroModuleRegistry.RegisterDualTecClasses
			builder.RegisterType<SyriTroCertificateParameterProvider>().As<Contracts.Services.ISyriTroCertificateParameterProvider>().SingleInstance();
			builder.RegisterType<SyriTroDiagPageTileViewModel>().As<ISyriTroDiagPageTileViewModel>().As<IQuickNavigationItemViewModel>();
			builder.RegisterType<EndUserDocumentationTileViewModel>().As<IEndUserDocumentationTileViewModel>().As<IQuickNavigationItemViewModel>();
			// SyriTroModuleRegistry.LoadAssistantTypes
			builder.RegisterType<AssistantFactory>().As<IAssistantFactory>();
			builder.RegisterType<Assistant.Assistant>().As<IAssistant>().SingleInstance();
			builder.RegisterType<AssistantDialog>().As<IAssistantDialog>();
			builder.RegisterType<AssistantStepLoader>().As<IAssistantStepLoader>();
			builder.RegisterType<AssistantConfigurationStep>().Named<IAssistantStep>(AssistantNames.Steps.Configuration).As<IAssistantConfigurationStep>();
			builder.RegisterType<AssistantSceneConfigurationStep>().Named<IAssistantStep>(AssistantNames.Steps.SceneConfiguration).As<IAssistantSceneConfigurationStep>();
			builder.RegisterType<ConfigurationItemData>().As<IConfigurationItemData>().As<IMinimalConfiguration>();
			builder.RegisterType<MissingCertificateProvider>().As<IMissingCertificateProvider>();
			builder.RegisterType<NextSceneProvider>().As<INextSceneProvider>();
			builder.RegisterType<AssistantCheckDeviceCertificatesHintFactory>().As<IAssistantCheckDeviceCertificatesHintFactory>();
			builder.RegisterType<AssistantCheckDeviceCertificateDialogViewModel>().As<IAssistantCheckDeviceCertificateDialogViewModel>().WithParameter(TypedParameter.From<IDialogService>(null));

			messageDialog.SetupAllProperties().Setup(d => d.Commands).Returns(new ObservableCollection<MessageDialogCommand>());
			builder.RegisterInstance<Func<IDialogBase>>(() => messageDialog.Object);
			builder.RegisterInstance(new Prism.Events.EventAggregator()).As<Prism.Events.IEventAggregator>();
			foreach (var mock in new Mock[] { projectProvider, devices })
			{
				builder.RegisterInstance(mock.Object).As(mock.GetType().GetGenericArguments()[0]);
			}

			builder.RegisterSource(new MockSource());
		}

		private IContainer Container => container ?? (container = builder.Build());

		private Mock<T> MockOf<T>() where T : class => Container.Resolve<Mock<T>>();

		private static IPhysicalDeviceModel Device(string type, string deviceId) => Mock.Of<IPhysicalDeviceModel>(d => d.Type == type && d.DeviceId == deviceId);

		private IAssistantStep Step(string name, bool completed = true)
		{
			var step = Mock.Of<IAssistantStep>(s => s.Name == name && s.ViewName == name + "View" && s.IsNecessary && s.IsCompleted == completed && s.CompletionRestrictionAdviceHeader == name + " first");
			builder.RegisterInstance(step).Keyed<IAssistantStep>(name);
			return step;
		}

		/// <summary>
		/// A SyriTro component whose DualTec controller set holds the device certificate parameter (empty).
		/// </summary>
		private static (IComponentModel Component, Mock<IParameterStringModel> Certificate) CertifiedComponent()
		{
			var certificate = new Mock<IParameterStringModel>();
			certificate.Setup(p => p.Key).Returns("DeviceCertificate");
			certificate.Setup(p => p.ValidityExpression).Returns("^[0-9A-F]{8}$");
			certificate.Setup(p => p.ValueString).Returns(string.Empty);
			var set = new Mock<IParameterSetModel>();
			set.Setup(s => s.GetEnumerator()).Returns(() => new List<IParameterModel> { certificate.Object }.GetEnumerator());
			set.Setup(s => s["component.DeviceCertificate"]).Returns(certificate.Object);
			var component = Mock.Of<IComponentModel>(c => c.EntityName == "Sensor" && c.ParameterSetsModel == Mock.Of<IParameterSetsModel>(p => p["DTController"] == set.Object));
			return (component, certificate);
		}

		[Fact]
		public void DiagnosticPageTileOpensThePageOfThePairedSyriTroDeviceOrTellsWhyNot()
		{
			MockOf<IDeviceTypeProvider>().Setup(p => p.IsSyriTro("SyriTro")).Returns(true);
			devices.Setup(d => d.GetAllPhysicalDevices()).Returns(new SelsatiaObservableCollection<IPhysicalDeviceModel>(new[] { Device("Knx", "k1"), Device("SyriTro", "s1") }));
			devices.Setup(d => d.GetAllPairedDevices()).Returns(new SelsatiaObservableCollection<IPhysicalDeviceModel>());
			var tile = Container.Resolve<IEnumerable<IQuickNavigationItemViewModel>>().OfType<ISyriTroDiagPageTileViewModel>().Single();

			tile.OpenCommand.Execute(null);
			MockOf<IShowDiagnosticPageViewModel>().Verify(d => d.ShowDialog(Resources.Resources.UnknownSyriTroDevice, Resources.Resources.NoPairedSyriTroDeviceInProject));

			devices.Setup(d => d.GetAllPairedDevices()).Returns(new SelsatiaObservableCollection<IPhysicalDeviceModel>(new[] { Device("SyriTro", "s1") }));
			MockOf<IDeviceResolver>().Setup(r => r.GetDeviceConnectionInfo("s1")).Returns(Mock.Of<IDeviceConnectionInfo>(i => i.DiagnosticUri == "http://localhost/diag"));
			tile.OpenCommand.Execute(null);
			MockOf<IProcess>().Verify(p => p.Start("http://localhost/diag"));
		}

		[Fact]
		public void EndUserDocumentationTileIsOfferedForSyriTroProjectsAndGeneratesTheDocumentation()
		{
			var tile = Container.Resolve<IEnumerable<IQuickNavigationItemViewModel>>().OfType<IEndUserDocumentationTileViewModel>().Single();
			Assert.False(tile.IsEnabled);

			projectProvider.Setup(p => p.GetCurrentOpenedProject()).Returns(Mock.Of<IProjectModel>(p => p.SyriTro));
			tile.OpenCommand.Execute(null);

			Assert.True(tile.IsEnabled);
			MockOf<IEndUserDocumentation>().Verify(d => d.Generate());
		}

		[Fact]
		public void AssistantTakesTheRegisteredStepsInOrderAndEndsOnlyOnceTheLastIsCompleted()
		{
			var user = Step(AssistantNames.Steps.User, completed: false);
			var buildings = Step(AssistantNames.Steps.Buildings);
			var assistant = Container.Resolve<IAssistant>();

			Assert.Equal(new[] { AssistantNames.Steps.Buildings, AssistantNames.Steps.SceneConfiguration, AssistantNames.Steps.Configuration, AssistantNames.Steps.User }, assistant.Steps.Select(s => s.Name));
			// (Moving on from any other step watches the next steps with WPF's weak event manager, which Mono lacks.)
			Assert.True(assistant.Show(user));
			MockOf<INavigationRequestPerformer>().Verify(n => n.PerformNavigationWithParameters(user.ViewName, "AssistantMiddleRegion"));
			MockOf<IIntroductionDialog>().Verify(d => d.Show(user, false));
			Assert.Null(assistant.NextStep);
			Assert.Equal(Resources.Resources.AssistantQuit, assistant.NextStepPurposeText);

			assistant.ShowNextStep();
			Assert.Equal(user.CompletionRestrictionAdviceHeader, messageDialog.Object.Title);
			MockOf<IAssistantSwitchService>().Verify(s => s.CloseAssistant(), Times.Never);
			Mock.Get(user).Setup(s => s.IsCompleted).Returns(true);
			assistant.ShowNextStep();
			MockOf<IAssistantSwitchService>().Verify(s => s.CloseAssistant());
			MockOf<IIntroductionDialog>().Verify(d => d.ShowFinalHint());
		}

		[Fact]
		public void ConfigurationStepAsksBeforeLeavingWhileNoSyriTroComponentHasACertificate()
		{
			var (component, certificate) = CertifiedComponent();
			// The dialog itself is shown by the dialog service, which names WPF's Window: the hint's view model is a mock here.
			var dialog = new Mock<IAssistantCheckDeviceCertificateDialogViewModel>();
			var stay = Mock.Of<IResult>(r => !r.Leave);
			dialog.Setup(d => d.Show()).Returns(stay);
			builder.RegisterInstance(dialog.Object).As<IAssistantCheckDeviceCertificateDialogViewModel>();
			var device = Device("SyriTro", "s1");
			var subDevice = Mock.Of<ISubDeviceModel>();
			devices.Setup(d => d.GetAllPhysicalDevices()).Returns(new SelsatiaObservableCollection<IPhysicalDeviceModel>(new[] { device }));
			devices.Setup(d => d.GetSubDevices<ISubDeviceModel>(device, It.IsAny<IRepository>())).Returns(new[] { subDevice });
			MockOf<IComponentService>().Setup(s => s.GetComponents(subDevice, It.IsAny<IRepository>())).Returns(new SelsatiaObservableCollection<IComponentModel>(new[] { component }));
			var step = (IConfigurationHint)Container.Resolve<IAssistantConfigurationStep>();

			Assert.Same(stay, step.ShowCanLeaveDialog());
			dialog.VerifySet(d => d.HasMissingCertificates = true);
			certificate.Setup(p => p.ValueString).Returns("1234ABCD");
			step.ShowCanLeaveDialog();
			dialog.VerifySet(d => d.HasMissingCertificates = false);

			// The dialog's own rules: suppressed it lets the user leave without asking; its two buttons stay or leave.
			var suppress = MockOf<ISuppressDialogService>();
			suppress.Setup(s => s.IsSuppressed(SuppressibleDialog.AssistantSkipDeviceCertificateCheck)).Returns(true);
			var viewModel = new AssistantCheckDeviceCertificateDialogViewModel(null, suppress.Object) { HasMissingCertificates = true };
			Assert.True(viewModel.SkipCheck);
			Assert.True(viewModel.Show().Leave);
			var choices = new List<bool>();
			viewModel.CloseRequested += (sender, e) => choices.Add(e.Result.Leave);
			viewModel.CloseCommand.Execute(null);
			viewModel.ContinueCommand.Execute(null);
			Assert.Equal(new[] { false, true }, choices);
			viewModel.SkipCheck = false;
			suppress.Verify(s => s.ShowAgainDialog(SuppressibleDialog.AssistantSkipDeviceCertificateCheck));
		}

		[Fact]
		public void SceneStepWalksToTheNextSceneFunctionRoomByRoom()
		{
			IFunctionModel Function(string urn, string channelType) => Mock.Of<IFunctionModel>(f => f.Urn == urn && f.ChannelTypeId == channelType);
			var (building, kitchen, living) = (Mock.Of<ILocationModel>(), Mock.Of<ILocationModel>(), Mock.Of<ILocationModel>());
			var light = Function("de.selsatia.schema.functions.FunctionLight", "FunctionLight.Switch");
			var (dinner, evening) = (Function("de.selsatia.schema.functions.FunctionScene", "FunctionScene.Scene"), Function("de.selsatia.schema.functions.FunctionScene", "FunctionScene.Scene"));
			MockOf<IBuildingFactory>().Setup(f => f.GetEntryPoint()).Returns(building);
			var rooms = MockOf<IOrderedCollectionProvider>();
			rooms.Setup(r => r.GetChildLocations(It.IsAny<ILocationModel>())).Returns(Enumerable.Empty<ILocationModel>());
			rooms.Setup(r => r.GetChildLocations(building)).Returns(new[] { kitchen, living });
			rooms.Setup(r => r.GetChildAssociations(living)).Returns(new[] { evening });
			rooms.Setup(r => r.GetNeighborAssociation(kitchen, light)).Returns(dinner);
			rooms.Setup(r => r.GetNeighborLocation(kitchen)).Returns(living);
			var scenes = Container.Resolve<INextSceneProvider>();

			Assert.Same(dinner, ((NextBuildingZoomTileProviderBase)scenes).GetNext(kitchen, light));
			Assert.Same(evening, ((NextBuildingZoomTileProviderBase)scenes).GetNext(kitchen, dinner));

			// With no scene left in any room, the walk ends once it has gone round the building.
			rooms.Setup(r => r.GetNeighborAssociation(kitchen, light)).Returns((IServiceObject)null);
			rooms.Setup(r => r.GetChildAssociations(living)).Returns(new IServiceObject[0]);
			rooms.Setup(r => r.GetParentLocation(It.IsIn(kitchen, living))).Returns(building);
			Assert.Null(((NextBuildingZoomTileProviderBase)scenes).GetNext(kitchen, light));
		}

		[Fact]
		public void SceneStepShowsTheSidebarHintWhenSeveralItemsAreSelected()
		{
			// The decorator SyriTroModuleRegistry puts around the side bar service, without the region resetter (it names WPF types).
			var selected = new Mock<ISelectedTreeItemViewModelCollectionProvider>();
			selected.Setup(s => s.GetEnumerator()).Returns(() => new List<Core.Contracts.IViewModel> { Mock.Of<Core.Contracts.IViewModel>(), Mock.Of<Core.Contracts.IViewModel>() }.GetEnumerator());
			var navigator = new Mock<INavigationRequestPerformer>();
			var sidebar = new AssistantSidebarDecorator(Mock.Of<IBuildingZoomViewSideBarService>(), Mock.Of<IObvobexMode>(m => m.AssistantRunning), selected.Object, navigator.Object,
				Mock.Of<IConfigurationItemData>(), new Lazy<IAssistant>(() => Mock.Of<IAssistant>(a => a.CurrentStep.Name == AssistantNames.Steps.SceneConfiguration)), null);

			sidebar.ShowSidebarOrHint();
			navigator.Verify(n => n.PerformNavigation(AssistantNames.Views.AssistantSidebarHint, "AssistantSceneConfigurationDetails", null, false));
		}

		[Fact]
		public void CommissioningPassesOverAGroupChannelThatSeveralVisualizationsShow()
		{
			// SyriTroModuleRegistry: the evaluator that picks the channel of a group of associated objects for the commissioning.
			builder.RegisterType<DualTecChannelEvaluator>().As<IMostAppropriateAssociatedObjectEvaluator>();
			IObservableCollection<IFunctionModel> Functions(params IFunctionModel[] functions) => new SelsatiaObservableCollection<IFunctionModel>(functions);
			var (group, featured) = (Mock.Of<IChannelModel>(c => c.SlotId == "group" && c.EntityName == "Weather"), Mock.Of<IChannelModel>());
			var slot = Mock.Of<ISlotModelBase>(s => s.SlotChannels == new[] { Mock.Of<ISlotChannelModel>(ch => ch.Id == "op" && ch.CreateFunction.OverChannelId == "group" && ch.CreateFunction.FunctionUrn == "urn:vis") });
			var component = Mock.Of<IComponentModel>(c => c.SlotDefinitions.FindSlots(null) == new[] { slot });
			MockOf<IComponentService>().Setup(s => s.GetHostingComponent(group)).Returns(component);
			MockOf<ISlotConnectionService>().Setup(s => s.GetSelectedOperationId<ISlotHostModel>(component, slot)).Returns("op");
			var functions = MockOf<IFunctionService>();
			functions.Setup(s => s.GetAssociatedFunctions(group)).Returns(Functions(Mock.Of<IFunctionModel>(f => f.Urn == "urn:vis"), Mock.Of<IFunctionModel>(f => f.Urn == "urn:vis")));
			functions.Setup(s => s.GetAssociatedFunctions(featured)).Returns(Functions(Mock.Of<IFunctionModel>(f => f.AssignmentType == DataAssignmentType.Feature && f.AssignmentSelection == DataAssignmentSelection.FirstConnection)));

			Assert.Same(featured, Container.Resolve<IMostAppropriateAssociatedObjectEvaluator>().Evaluate(group, featured));
		}

		[Fact]
		public void ConsumerCacheTakesTheClearingOfTheFunctionCollection()
		{
			// SyriTroModuleRegistry; the provider observes the project's functions through WPF's weak events, which Mono lacks:
			// the change is handed to its handler.
			builder.RegisterType<SyriTroConsumerProvider>().As<Contracts.Services.ISyriTroConsumerProvider>().SingleInstance();
			var provider = Container.Resolve<Contracts.Services.ISyriTroConsumerProvider>();

			typeof(SyriTroConsumerProvider).GetMethod("UpdateFunctions", BindingFlags.NonPublic | BindingFlags.Instance)
				.Invoke(provider, new object[] { new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset) });
		}

		[Fact]
		public void ChannelMappingGetsItsChannelsKnxDatapointsOnTheDatapointViewsItHolds()
		{
			// SyriTroModuleRegistry: DatapointviewService; ChannelMappingService creates a mapping's views under ChannelMappingDatapointviews.
			builder.RegisterType<DatapointviewService>().As<IDatapointviewService>().SingleInstance();
			var (mapping, channel) = (Mock.Of<IChannelMappingModel>(), Mock.Of<IChannelModel>());
			var view = Mock.Of<IDatapointviewModel>(v => v.LogicalName == "Switch");
			var datapoint = Mock.Of<IDataPointModel>(d => d.LogicalName == "Switch");
			var feature = Mock.Of<ICrossDeviceFeatureResult>(r => r.Channel.Datapoints == new IPackageFeaturedChannelDatapoint[0] && r.SupportedFeature.Datapoints == new IPackageFeaturedChannelDatapoint[0]);
			var repository = new Mock<IRepository>();
			repository.Setup(r => r.GetChildren<IDatapointviewModel>(mapping, QualifiedName.ChannelMappingDatapointviews)).Returns(new[] { view });
			repository.Setup(r => r.GetChildren<IDataPointModel>(channel, QualifiedName.KnxDataPoints)).Returns(new[] { datapoint });

			Container.Resolve<IDatapointviewService>().AssociateDatapoints(mapping, channel, null, feature, repository.Object);

			repository.Verify(r => r.CreateAssociation(view, datapoint, QualifiedName.KnxDataPointsAndDataPointViewsAssociation, null, null));
		}

		[Fact]
		public void ConsumerAndComponentWhoseChannelAConnectorLinksCanBeDisconnected()
		{
			// SyriTroModuleRegistry: the two additional disconnect operations; a channel's connectors as ChannelConnectorOperationsService reads them.
			builder.RegisterType<AdditionalDisconnectConsumerOperation>().As<IAdditionalDisconnectConnectionOperation>();
			builder.RegisterType<AdditionalDisconnectComponentOperation>().As<IAdditionalDisconnectConnectionOperation>();
			var (function, component, channel) = (Mock.Of<IChannelviewModel>(), Mock.Of<IComponentModelBase>(), Mock.Of<IChannelModel>());
			var repository = new Mock<IRepository>();
			repository.Setup(r => r.GetAssociatedEntities<IChannelModel>(function, QualifiedName.Channels)).Returns(new SelsatiaObservableCollection<IChannelModel>(new[] { channel }));
			repository.Setup(r => r.GetChildCollection<IChannelModel>(component, QualifiedName.Channels)).Returns(new SelsatiaObservableCollection<IChannelModel>(new[] { channel }));
			repository.Setup(r => r.GetAssociatedEntities<IChannelConnector>(channel, QualifiedName.ChannelConnectors)).Returns(new SelsatiaObservableCollection<IChannelConnector>(new[] { Mock.Of<IChannelConnector>() }));
			var operations = Container.Resolve<IEnumerable<IAdditionalDisconnectConnectionOperation>>().ToArray();

			Assert.Equal(new[] { true, true }, new IServiceObject[] { function, component }.Select((source, i) => operations[i].CanExecute(source, null, repository.Object)));
			operations[0].Execute(function, null, repository.Object);
			MockOf<Contracts.Services.IDualTecConnectionService>().Verify(s => s.Disconnect(function, channel, repository.Object));
		}

		/// <summary>
		/// The assistant's library takes each kind of the device catalog's entries for its create command, which its view
		/// runs with the item on Enter or double click (the command's CanExecute asks for IDragDropInfo). Under Mono neither
		/// an entry can be made as the catalog makes it (the device entry's constructor observes through WPF's
		/// CollectionChangedEventManager, which Mono leaves unimplemented; the others take the icon resolver, whose interface
		/// names PresentationCore) nor the creation run (the creation targets and the building's current level are
		/// IStructureItems, which name PresentationCore): the entries are made without their constructors.
		/// </summary>
		[Fact]
		public void AssistantLibraryTakesEveryKindOfDeviceCatalogEntryForItsCreateCommand()
		{
			// SyriTroModuleRegistry; the assistant's catalog collection is a mock (it observes through WPF's weak events).
			builder.RegisterType<AssistantComponentAndConsumerLibraryViewModel>().As<IAssistantComponentAndConsumerLibraryViewModel>();
			builder.RegisterType<AssistantComponentAndConsumerLibraryViewModelAdapter>().As<IAssistantComponentAndConsumerLibraryViewModelAdapter>();
			builder.RegisterInstance(Mock.Of<SelsatiaDevice.Contracts.IDeviceCatalogViewModelCollection>()).Named<SelsatiaDevice.Contracts.IDeviceCatalogViewModelCollection>("AssistantCatalog");
			var create = Container.Resolve<IAssistantComponentAndConsumerLibraryViewModelAdapter>().CreateDeviceWithEnterOrDoubleClickCommand;

			Assert.All(new[] { typeof(DeviceCatalogItemViewModel), typeof(DeviceFunctionViewModel), typeof(DeviceGenericComponentViewModel), typeof(DeviceSubComponentViewModel),
				typeof(DeviceAlarmComponentViewModel), typeof(DiscoveredAlarmComponentViewModel) }, entry => Assert.True(create.CanExecute(FormatterServices.GetUninitializedObject(entry)), entry.Name));
		}

		/// <summary>
		/// Runs the registry's Load as Autofac does, leaving out the registrations Mono can't make: those of the
		/// WPF views (their types need PresentationFramework).
		/// </summary>
		private static void RegisterModuleWithoutViews(ContainerBuilder builder, Autofac.Module module)
		{
			var inner = new ContainerBuilder();
			for (var attempt = 1; ; attempt++)
			{
				try
				{
					typeof(Autofac.Module).GetMethod("Load", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(module, new object[] { inner });
					break;
				}
				catch (Exception e) when ((e.InnerException ?? e) is System.IO.FileNotFoundException && attempt < 40)
				{
					// Mono fails a compile of a method that names a view type once per such type; a later one goes through.
					inner = new ContainerBuilder();
				}
			}

			foreach (var deferred in (IEnumerable)typeof(ContainerBuilder).GetField("_configurationCallbacks", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(inner))
			{
				var callback = (Action<IComponentRegistry>)deferred.GetType().GetProperty("Callback").GetValue(deferred);
				builder.RegisterCallback(registry => { try { callback(registry); } catch (TypeLoadException) { } });
			}
		}

		/// <summary>
		/// Supplies one loose mock for every interface the registrations leave open; its Mock is resolvable too. The client's
		/// association model of a type is left open (the client asks whether one is registered and wraps associated objects in it).
		/// </summary>
		internal class MockSource : IRegistrationSource
		{
			private readonly Dictionary<Type, Mock> mocks = new Dictionary<Type, Mock>();

			public bool IsAdapterForIndividualComponents => false;

			public IEnumerable<IComponentRegistration> RegistrationsFor(Autofac.Core.Service service, Func<Autofac.Core.Service, IEnumerable<IComponentRegistration>> registrationAccessor)
			{
				if (!(service is TypedService typed) || registrationAccessor(service).Any())
				{
					return Enumerable.Empty<IComponentRegistration>();
				}

				var type = typed.ServiceType;
				var mocked = type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Mock<>) ? type.GetGenericArguments()[0] : type;
				if (!mocked.IsInterface || (mocked.IsGenericType && (mocked.GetGenericTypeDefinition() == typeof(IEnumerable<>) || mocked.GetGenericTypeDefinition() == typeof(ConfigurationServiceClient.Contracts.AssociationsModels.IAssociationModel<>))) || mocked.Namespace.StartsWith("Autofac"))
				{
					return Enumerable.Empty<IComponentRegistration>();
				}

				return new[]
				{
					RegistrationBuilder.ForDelegate(type, (c, p) => type == mocked ? Mock(mocked).Object : Mock(mocked)).As(service).CreateRegistration()
				};
			}

			private Mock Mock(Type type)
			{
				lock (mocks)
				{
					return mocks.TryGetValue(type, out var mock) ? mock : mocks[type] = (Mock)Activator.CreateInstance(typeof(Mock<>).MakeGenericType(type));
				}
			}
		}
	}
}

using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Autofac;
using Autofac.Builder;
using Moq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.Projects.Operations;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings;
using Selsatia.Sollemex.Core.Contracts.Rights;
using Selsatia.Sollemex.Modules.AlarmSystem;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;
using Selsatia.Sollemex.Modules.AlarmSystem.Model;
using Selsatia.Sollemex.Modules.AlarmSystem.Parser;
using Selsatia.Sollemex.Modules.KnxDevices.Models;
using Selsatia.Sollemex.Modules.SecureDeviceAccess;
using Selsatia.Sollemex.Modules.SecureDeviceAccess.Contracts.Models;
using Selsatia.Sollemex.Modules.SecureDeviceAccess.Models;
using Selsatia.Sollemex.Universal.Types;
using Sollemex.LogicModule.Editor;
using Sollemex.LogicModule.Editor.Models;
using Sollemex.Tests.Shared;
using Xunit;

// The program's settings model (019 SettingsModel, which the start tests make) reloads the program's settings, which would drop the
// host manager's address these tests set: the test classes run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Selsatia.Sollemex.Tests
{
	/// <summary>
	/// Creating a new project as the program does (Core's project operations, its required entities and those of every module
	/// the catalog loads) on the configuration service that the host manager starts on this machine.
	/// </summary>
	public class NewProjectTests
	{
		/// <summary>
		/// The project is made with what Core and every module require (rights, profiles, trades, security areas, system and
		/// application settings); a program started afterwards reads its rights, its system settings (as the new-project dialog's
		/// scope step finds them), zones, trades and profiles back from the service, and a location's security area is saved.
		/// </summary>
		[Fact]
		public void NewProjectHoldsWhatEveryModuleRequires()
		{
			Core.Ui.Tests.HostManagerOnThisMachine.Start("newproject");
			// The shell's settings model (its constructor reloads the settings, which would drop the host manager's address).
			var settings = new Mock<Universal.Interfaces.Core.ISettingsModel>().SetupAllProperties();
			settings.Setup(s => s.ServiceUris).Returns(new Universal.Collections.SelsatiaObservableCollection<string>());
			settings.Object.UserName = "test";

			var project = Build(settings.Object).Resolve<IProjectOperations>().Create("Villa");

			var cache = Build(settings.Object).Resolve<IObjectCacheFacade>();
			var rights = cache.GetModelCollection<IRightModel>(project.Id.UriString + "/rights").ToList();
			Assert.Contains(rights, r => r.LogicalName == "VisuFullAccess" && r.Read && r.Write && r.Configure);
			var mainArea = rights.Single(r => r.LogicalName == "MainSecurityAreaFullAccess");
			// The main security area's right is the area's, and the administrator holds the rights of all four areas; read as the
			// client loads associations (the collections it fills with them observe through WPF's weak events).
			var service = Build(settings.Object).Resolve<ICurrentSelectedServiceProvider>();
			int Associated(IServiceObject end, QualifiedName association) =>
				service.Read(IdObject.GetChildCollectionUri(end.Id.UriString, association)).DataResponse.Elements().Count();
			Assert.Equal(1, Associated(mainArea, QualifiedName.HasAccessTo));
			var users = cache.GetModelCollection<Core.Contracts.User.Model.IUserModel>(project.Id.UriString + "/users");
			Assert.Equal(4, Associated(users.Single(u => u.Type == Core.Contracts.User.Service.BuiltInUserTypes.Admin), QualifiedName.FullAccessRight));

			// ProjectScopeService.EnableProjectScopes finds each system's settings through the current project provider's read.
			var container = Build(settings.Object);
			using (var repository = container.Resolve<IRepositoryFactory>().CreateRepository())
				Assert.Contains(repository.GetChildCollection<ISystemSettingsModel>(project), s => s.SystemType == SystemTypeEnum.Alarm);
			// Zones and trades as the program's services read them from the open project (which Mono cannot open), and profiles.
			var open = Mock.Of<ICurrentProjectProvider>(p => p.IsProjectOpen() && p.GetCurrentOpenedProject() == project);
			var zones = container.Resolve<IZoneService>(TypedParameter.From(open));
			Assert.Equal(4, zones.GetAllZones<ISecurityAreaModel>().Count());
			Assert.Equal(container.Resolve<Core.Contracts.Buildings.ITradeToSmartIndexConverter>().Trades.Count(),
				new Modules.Visualization.Service.TradeService(container.Resolve<IRepositoryFactory>(), open).GetAllTrades().Count());
			var profiles = cache.GetModelCollection<Core.Contracts.User.Model.IProfileModel>(project.Id.UriString + "/profiles").Single();
			Assert.Equal(3, cache.GetModelCollection<Core.Contracts.User.Model.IProfileModel>(profiles.Id.UriString + "/profiles").Count());
			// The project's location (its building collection) given a security area as the building view's side bar saves it (the
			// side bar's lookup of the location's present zones reads association collections, which observe through WPF's weak events).
			var location = cache.GetModelCollection<Core.Contracts.Buildings.ILocationModel>(project.Id.UriString + "/location").Single();
			using (var repository = container.Resolve<IRepositoryFactory>().CreateRepository())
			{
				zones.CreateAssociation(repository, location, zones.GetAllZones<ISecurityAreaModel>().First());
				repository.SaveChanges("ChangeLogChangedAssociatedSecurityArea");
			}

			Assert.Equal(1, Associated(location, QualifiedName.LocationHasZone));
		}

		/// <summary>
		/// A new project's location tree as the building view makes it: the entry point where BuildingFactory finds it, a building,
		/// building part, floor and room added by LocationService (read back with their parents from a fresh container), a device
		/// placed in the room (te2d, as the project import places it) found from both ends, and a security area given to the
		/// building with its children (ZoneService.ChangeAssociatedZoneRecursive) that reaches the room; copy-paste's depth check
		/// measures against the data model's location tree. Mono cannot build the client's
		/// association collections (they observe through WPF's weak events): associations are read from the service, the zone
		/// add-ons (which read the parent's zones) are left out, and the zone service's repositories find no zones on the new tree.
		/// </summary>
		[Fact]
		public void LocationTreeOfANewProjectHoldsItsDevicesAndSecurityAreas()
		{
			Core.Ui.Tests.HostManagerOnThisMachine.Start("locations");
			var settings = new Mock<Universal.Interfaces.Core.ISettingsModel>().SetupAllProperties();
			settings.Setup(s => s.ServiceUris).Returns(new Universal.Collections.SelsatiaObservableCollection<string>());
			settings.Object.UserName = "test";
			var project = Build(settings.Object).Resolve<IProjectOperations>().Create("Villa");
			var open = Mock.Of<ICurrentProjectProvider>(p => p.IsProjectOpen() && p.GetCurrentOpenedProject() == project);
			ILifetimeScope Buildings() => Build(settings.Object).BeginLifetimeScope(b =>
			{
				// CoreUiModuleRegistry.LoadBuildingTypes; the factory's view model creators are not used by GetEntryPoint.
				b.Register(c => new Core.Ui.Buildings.BuildingFactory(null, null, open, c.Resolve<IRepositoryFactory>(), null, null, null, null, null, null, null, null)).As<Core.Contracts.Buildings.IBuildingFactory>();
				b.RegisterType<Core.Ui.Buildings.LocationService>().As<Core.Contracts.Buildings.ILocationService>().WithParameter(TypedParameter.From(Enumerable.Empty<IZoneServiceAddOn>()));
				b.RegisterType<Core.Ui.Buildings.TypedElementTemplateFactory>().As<Core.Ui.Interfaces.Buildings.ITypedElementTemplateFactory>();
				b.RegisterType<Core.Ui.Buildings.CopyPaste.LocationDepthRestrictionService>();
			});

			var scope = Buildings();
			var templates = scope.Resolve<Core.Ui.Interfaces.Buildings.ITypedElementTemplateFactory>();
			var locations = scope.Resolve<Core.Contracts.Buildings.ILocationService>();
			ILocationModel building, room;
			Core.Contracts.Device.IPhysicalDeviceModel device;
			using (var repository = scope.Resolve<IRepositoryFactory>().CreateRepository())
			{
				// Each location saved and read back before its children are added, as the project import adds them.
				ILocationModel Add(ILocationModel template, ILocationModel parent)
				{
					locations.CreateLocation(template, parent, repository);
					repository.SaveChanges();
					return repository.GetById<ILocationModel>(template.Id);
				}

				building = Add(templates.CreateBuilding("House", 1), scope.Resolve<Core.Contracts.Buildings.IBuildingFactory>().GetEntryPoint());
				var part = Add(templates.Create(TypedElementSubTypeEnum.BuildingPart, UiTypeEnum.BuildingPart, "Apartment", building.Id, 1), building);
				var floor = Add(templates.Create(TypedElementSubTypeEnum.Floor, UiTypeEnum.Floor, "Ground floor", part.Id, 1), part);
				room = Add(templates.Create(TypedElementSubTypeEnum.Room, UiTypeEnum.Bedroom, "Kitchen", floor.Id, 1), floor);
				device = scope.Resolve<IModelCreator>().Create<Core.Contracts.Device.IPhysicalDeviceModel>(repository, project.Id, QualifiedName.Devices, d => d.EntityName = "Actuator", d => d.FirmwareVersion = new System.Version(1, 0));
				repository.SaveChanges("ChangeLogBuildingWizardSingleFamilyCreated");
				new Core.Project.ProjectCreation.CreateAssociationOperations.CreateDeviceToLocationAssociationOperation().Associate(repository, room, device);
			}

			scope = Buildings();
			locations = scope.Resolve<Core.Contracts.Buildings.ILocationService>();
			var tree = new List<ILocationModel> { scope.Resolve<Core.Contracts.Buildings.IBuildingFactory>().GetEntryPoint() };
			for (var level = 0; level < 4; level++)
				tree.Add(locations.GetChildren(tree.Last()).Single());
			Assert.Equal(new[] { "House", "Apartment", "Ground floor", "Kitchen" }, tree.Skip(1).Select(l => l.EntityName));
			Assert.Equal(tree.Take(4).Select(l => l.Id), tree.Skip(1).Select(l => locations.GetLocation(l).Id));
			var service = scope.Resolve<ICurrentSelectedServiceProvider>();
			IEnumerable<string> Associated(IServiceObject end, QualifiedName association) =>
				service.Read(IdObject.GetChildCollectionUri(end.Id.UriString, association)).DataResponse.Elements().Select(e => e.ToString());
			Assert.Contains(Associated(tree[4], QualifiedName.TypedElementsAndDevicesAssociation), e => e.Contains(device.Id.Id));
			Assert.Contains(Associated(device, QualifiedNames.Associations.IsLocatedIn), e => e.Contains(room.Id.Id));
			Assert.Contains(Associated(device, QualifiedName.LocationOfDevice), e => e.Contains(room.Id.Id));
			// The building view's LocationService lists a location's items through these associations as well (the other two above).
			Assert.All(new[] { QualifiedName.ComponentsAndTypedElementAssociation, QualifiedName.GenericComponentsAndTypedElementAssociation, QualifiedName.GenericSubComponentsAndTypedElementAssociation },
				association => Assert.True(service.Read(IdObject.GetChildCollectionUri(room.Id.UriString, association)).IsValid, association.ToString()));
			// Copy-paste's depth check: the whole building may be duplicated, not pasted into the floor (its rooms would lie too deep).
			var depth = scope.Resolve<Core.Ui.Buildings.CopyPaste.LocationDepthRestrictionService>();
			Core.Contracts.ISerializedServiceObject Copied(IServiceObject location) => Mock.Of<Core.Contracts.ISerializedServiceObject>(c => c.Id == location.Id);
			Assert.True(depth.Validate(new[] { Copied(tree[1]) }, tree[0]).RestrictionOk);
			Assert.Equal(Resources.Resources.MaxDepthExceeded, depth.Validate(new[] { Copied(tree[1]) }, tree[3]).RestrictionErrorMessage);

			var zones = scope.Resolve<IZoneService>(TypedParameter.From(open), TypedParameter.From((IRepositoryFactory)NoAssociationReads.Proxy(scope.Resolve<IRepositoryFactory>())));
			var area = zones.GetAllZones<ISecurityAreaModel>().Last();
			zones.ChangeAssociatedZoneRecursive("ChangeLogChangedAssociatedSecurityArea", area, tree[1]);
			Assert.Contains(Associated(tree[4], QualifiedName.LocationHasZone), e => e.Contains(area.Id.Id));
		}

		/// <summary>
		/// Answers a repository's association reads with an empty collection and hands out repositories that do the same.
		/// </summary>
		private class NoAssociationReads : Castle.DynamicProxy.IInterceptor
		{
			internal static object Proxy<T>(T target) where T : class =>
				new Castle.DynamicProxy.ProxyGenerator().CreateInterfaceProxyWithTarget(typeof(T), target, new NoAssociationReads());

			public void Intercept(Castle.DynamicProxy.IInvocation invocation)
			{
				if (invocation.Method.Name == nameof(IRepository.GetAssociatedEntities))
				{
					invocation.ReturnValue = System.Activator.CreateInstance(typeof(Universal.Collections.SelsatiaObservableCollection<>).MakeGenericType(invocation.Method.GetGenericArguments()));
					return;
				}

				invocation.Proceed();
				if (invocation.ReturnValue is IRepository repository)
					invocation.ReturnValue = Proxy(repository);
			}
		}

		/// <summary>
		/// The program's registrations that Mono can make (StartTests) and, of the registries whose Load names WPF views, those
		/// that making a project needs, replayed as they make them.
		/// </summary>
		private static IContainer Build(Universal.Interfaces.Core.ISettingsModel settings)
		{
			var builder = StartTests.ProgramRegistrations(new StartTests.ProgramStart(), new List<Assembly>());
			// The bootstrapper's application settings (019 BootstrapperBase), as the program's App.config sets them.
			builder.RegisterInstance(Mock.Of<Universal.IApplicationSettings>(s => s.IgnoreProxyForDeviceCommunication));
			builder.RegisterInstance(settings);
			RegistryWithoutViews.RegisterModuleWithoutViews(builder, new Modules.Visualization.VisualizationModuleRegistry(), "RegisterModule", "RegisterParser");
			RegistryWithoutViews.RegisterModuleWithoutViews(builder, new Modules.GdsFunctionalChannels.GdsFunctionalChannelsRegistry(), "RegisterCommonClasses");
			RegistryWithoutViews.RegisterModuleWithoutViews(builder, new Modules.SyriTro.SyriTroModuleRegistry(), "RegisterModule");
			// Core.Ui's parameters and icons (CoreUiModuleRegistry) and the visualization's Load.
			RegistryWithoutViews.RegisterModuleWithoutViews(builder, new Core.Ui.CoreUiModuleRegistry(), "LoadParameterTypes");
			builder.RegisterType<Core.Ui.Buildings.RoomToIconIdConverter>().As<Core.Contracts.Buildings.IRoomToIconIdConverter>();
			builder.RegisterType<Modules.Visualization.Models.ProfileModel>().As<Core.Contracts.User.Model.IProfileModel>().As<IServiceObject>();
			builder.RegisterType<Modules.Visualization.Converter.TradeToSmartIndexConverter>().As<Core.Contracts.Buildings.ITradeToSmartIndexConverter>();
			// LogicEditorModuleRegistry
			builder.RegisterType<DeviceTileModel>().As<global::Sollemex.LogicModule.Editor.Contracts.Public.IDeviceTileModel>().As<IServiceObject>();
			builder.RegisterType<ApplicationSettingsEntityParser<IApplicationSettingsModel>>().WithParameter("settingsId", "LogicEditorSettings").As<IEntityParser>()
				.WithMetadata<ParserMetaData>(m => m.For(s => s.Category, EntityType.ProjectSetting)).WithMetadata<ParserMetaData>(m => m.For(s => s.Model, typeof(ProjectSettingModel)));
			builder.RegisterType(typeof(LogicModel).Assembly.GetType("Sollemex.LogicModule.Editor.Models.DeviceTileParser", true)).As<IEntityParser>().WithMetadata<ParserMetaData>(m => m.For(s => s.Category, EntityType.DeviceTile)).WithMetadata<ParserMetaData>(m => m.For(s => s.Model, typeof(DeviceTileModel)));
			builder.RegisterType(typeof(LogicModel).Assembly.GetType("Sollemex.LogicModule.Editor.Models.LogicModelParser", true)).As<IEntityParser>().WithMetadata<ParserMetaData>(m => m.For(s => s.Category, EntityType.Logic)).WithMetadata<ParserMetaData>(m => m.For(s => s.Model, typeof(LogicModel)));
			builder.RegisterType<LogicModel>().As<ILogicModel>().As<IServiceObject>();
			builder.RegisterType<LogicEditorRequiredEntities>().As<IModuleRequiredEntities>();
			ReplayedRegistrations.AlarmSystemAndKnxProjectPart(builder);
			// The product information Core's device parser takes (SelsatiaDeviceModuleRegistry's needs its package services).
			builder.RegisterInstance(Mock.Of<Core.Contracts.Device.IProductInformationService>());
			// SecureDeviceAccessModuleRegistry
			builder.RegisterType<SecureDeviceAccessRequiredEntities>().As<IModuleRequiredEntities>();
			builder.RegisterType<SdaSystemSettingsModel>().As<ISdaSystemSettingsModel>().As<ISystemSettingsModel>().As<IServiceObject>();
			builder.RegisterType<SdaProjectSettingsModelParser>().As<IEntityParser>().WithMetadata<ParserMetaData>(m => { m.For(s => s.Category, EntityType.ProjectPart); m.For(s => s.Model, typeof(SdaSystemSettingsModel)); });
			builder.RegisterType<SdaApplicationSettingsModel>().As<ISdaApplicationSettingsModel>().As<IApplicationSettingsModel>().As<IServiceObject>();
			builder.RegisterType<SdaApplicationSettingsModelFactory>().As<IApplicationSettingsModelFactory<ISdaApplicationSettingsModel>>();
			builder.RegisterType<ApplicationSettingsEntityParser<ISdaApplicationSettingsModel>>().WithParameter("settingsId", "SecureDeviceAccessSettings").As<IEntityParser>()
				.WithMetadata<ParserMetaData>(m => { m.For(s => s.Category, EntityType.ProjectSetting); m.For(s => s.Model, typeof(SdaApplicationSettingsModel)); });
			// What the commissioning module (044) registers, and what needs WPF: Core's device list and closing a project (as
			// Core.Ui's project tests replace them).
			Core.Project.Tests.AbsentServices.Replace(builder, typeof(Core.Contracts.Commissioning.IBinaryFileCryptographyService), typeof(Core.Contracts.Commissioning.ISnapshotPersistenceService),
				typeof(IProjectOperations).Assembly.GetType("Selsatia.Sollemex.Core.Contracts.Commissioning.ICommissioningCryptoService", true),
				typeof(Core.Contracts.Device.IDevicesCollectionProvider), typeof(ICloseProjectOperation));
			return builder.Build(ContainerBuildOptions.IgnoreStartableComponents);
		}
	}
}

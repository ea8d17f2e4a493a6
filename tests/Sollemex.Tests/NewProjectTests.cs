using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Autofac;
using Autofac.Builder;
using Moq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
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
			var location = cache.GetModelCollection<Core.Contracts.Buildings.ILocationModel>(project.Id.UriString + "/typedelements").Single();
			using (var repository = container.Resolve<IRepositoryFactory>().CreateRepository())
			{
				zones.CreateAssociation(repository, location, zones.GetAllZones<ISecurityAreaModel>().First());
				repository.SaveChanges("ChangeLogChangedAssociatedSecurityArea");
			}

			Assert.Equal(1, Associated(location, QualifiedName.LocationHasZone));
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

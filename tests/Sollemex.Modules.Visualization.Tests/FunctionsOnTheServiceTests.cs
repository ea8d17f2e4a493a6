using System.Linq;
using Autofac;
using Moq;
using Selsatia.Sollemex.ConfigurationServiceClient;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings;
using Selsatia.Sollemex.Core.Contracts.User.Model;
using Selsatia.Sollemex.Core.Contracts.User.Service;
using Selsatia.Sollemex.Modules.KnxDevices.Models;
using Selsatia.Sollemex.Modules.Visualization.Contracts.Models;
using Selsatia.Sollemex.Modules.Visualization.Contracts.Service;
using Selsatia.Sollemex.Modules.Visualization.Models;
using Selsatia.Sollemex.Modules.Visualization.Service;
using Selsatia.Sollemex.Universal.Interfaces.Core;
using Selsatia.Sollemex.Universal.Types;
using Sollemex.Tests.Shared;
using Xunit;

// The tests that use the host manager on this machine run one after another (it and the program's settings are one per process).
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Selsatia.Sollemex.Modules.Visualization.Tests
{
	/// <summary>
	/// Visualization functions on the configuration service that the host manager starts on this machine, on a project made
	/// with Core's and the visualization's required entities, through the real client, Core's registry and the services the
	/// visualization registry's Load registers (replayed: Load also registers WPF views); what the other modules hand in is
	/// mocked. Each job's result is read back by a program started afterwards.
	/// </summary>
	public class FunctionsOnTheServiceTests
	{
		/// <summary>
		/// A function of the library placed on a visualization device: stored in the project's channel views with its data
		/// point view, its trade, its device, its users, its timer channel and the device channel it is auto-wired to; a
		/// profile given the function keeps it.
		/// </summary>
		[Fact]
		public void FunctionIsStoredWithItsChannelViewsAndReadBack()
		{
			ProjectScopeTests.HostManager.Value.ToString();
			var settings = new Mock<ISettingsModel>().SetupAllProperties();
			settings.Object.UserName = "test";
			var container = Build(settings.Object);
			var projectId = ProjectOnTheService.Create(container, settings.Object, withCore: true);
			var projectUri = "projects/$" + projectId;
			IIdObject deviceId, functionId, profile;
			using (var repository = container.Resolve<IRepositoryFactory>().CreateRepository())
			{
				var project = repository.GetById<IProjectModel>(new IdObject(projectUri, projectId));
				var creator = container.Resolve<IModelCreator>();
				// Below the system settings, where the program's device creation puts a device.
				var system = repository.GetChildCollection<ISystemSettingsModel>(project, QualifiedName.ProjectParts).First();
				var device = creator.Create<IPhysicalDeviceModel>(repository, system.Id, QualifiedName.Devices, d => d.EntityName = "Visu", d => d.FirmwareVersion = new System.Version(1, 0));
				var subDevice = creator.Create<ISubDeviceModel>(repository, device.Id, QualifiedName.SubDevices, s => s.EntityName = "Visu");
				creator.Create<GdsFunctionalChannels.Contracts.Model.IFunctionTimerModel>(repository, subDevice.Id, QualifiedName.Channels, c => c.EntityName = "Timer", c => c.TypeUrn = "de.selsatia.schema.channels.FunctionTimer");
				creator.Create<IChannelModel>(repository, subDevice.Id, QualifiedName.Channels, c => c.EntityName = "Light", c => c.TypeUrn = "urn:light");
				repository.SaveChanges("ChangeLogCreateDevice");
				deviceId = device.Id;
			}

			using (var repository = container.Resolve<IRepositoryFactory>().CreateRepository())
			{
				var project = repository.GetById<IProjectModel>(new IdObject(projectUri, projectId));
				var users = repository.GetChildCollection<IUserModel>(project, QualifiedName.Users).ToArray();
				var function = container.Resolve<IFunctionService>().CreateFunctionWithMainDependencies(LibraryFunction(), deviceId, repository, project, new IFunctionModel[0], users);
				repository.SaveChanges("ChangeLogCreateFunction");
				functionId = function.Id;
			}

			var open = Mock.Of<ICurrentProjectProvider>(p => p.GetCurrentOpenedProject() == container.Resolve<IRepositoryFactory>().CreateRepository().GetById<IProjectModel>(new IdObject(projectUri, projectId)));
			var profiles = new ProfileService(open, container.Resolve<IRepositoryFactory>());
			using (var repository = container.Resolve<IRepositoryFactory>().CreateRepository())
			{
				var first = profiles.GetProfiles().First();
				profiles.CreateAssociation(repository, first, repository.GetById<IFunctionModel>(functionId), "1");
				profile = first.Id;
				repository.SaveChanges("ChangeLogChangedProfile");
			}

			// Read back by a program started afterwards; associations as the client loads them (the collections it fills with them
			// observe through WPF's weak events, which Mono leaves unimplemented).
			var opened = Build(settings.Object);
			var service = opened.Resolve<ICurrentSelectedServiceProvider>();
			using (var repository = opened.Resolve<IRepositoryFactory>().CreateRepository())
			{
				var project = repository.GetById<IProjectModel>(new IdObject(projectUri, projectId));
				var functions = opened.Resolve<IFunctionService>();
				var function = functions.GetFunctions(project).Single();
				Assert.Equal(functionId, function.Id);
				Assert.Equal("Light", function.EntityName);
				Assert.Equal("Switch", functions.GetDatapointviews(function).Single().EntityName);
				var subDevice = repository.GetChildCollection<ISubDeviceModel>(repository.GetById<IPhysicalDeviceModel>(deviceId), QualifiedName.SubDevices).Single();
				var channels = repository.GetChildCollection<IChannelModel>(subDevice, QualifiedName.Channels).ToDictionary(c => c.EntityName, c => c.Id);
				Assert.Contains(function.Id.Id, service.AssociationEntries(deviceId, QualifiedName.Functions).Single());
				Assert.Contains(deviceId.Id, service.AssociationEntries(function.Id, QualifiedName.ChannelViewsToPhysicalDevices).Single());
				Assert.Contains(channels["Timer"].Id, service.AssociationEntries(function.Id, QualifiedName.ChannelViewsToFunctionTimerChannels).Single());
				Assert.Contains(function.Id.Id, service.AssociationEntries(channels["Timer"], QualifiedNames.AssociationFunctionTimerToFunction).Single());
				Assert.Contains(channels["Light"].Id, service.AssociationEntries(function.Id, QualifiedName.ChannelViewsToChannels).Single());
				Assert.Contains(function.Id.Id, service.AssociationEntries(channels["Light"], QualifiedName.Functions).Single());
				var lighting = opened.Resolve<ITradeService>().GetTradeModel(repository, project, TypedElementSubTypeEnum.Trade_Lighting);
				Assert.Contains(lighting.Id.Id, service.AssociationEntries(function.Id, QualifiedName.TradesAndChannelViewsAssociation).Single());
				Assert.Contains(function.Id.Id, service.AssociationEntries(lighting.Id, QualifiedName.TradesAndChannelViewsAssociation).Single());
				var users = repository.GetChildCollection<IUserModel>(project, QualifiedName.Users).ToArray();
				Assert.Equal(users.Length, service.AssociationEntries(function.Id, QualifiedName.UserChannelViewAssociation).Length);
				Assert.All(users, user => Assert.Contains(function.Id.Id, service.AssociationEntries(user.Id, QualifiedName.Functions).Single()));
				Assert.Contains(function.Id.Id, service.AssociationEntries(profile, QualifiedName.ProfilesAndChannelViewsAssociation).Single());
			}
		}

		/// <summary>
		/// A library function with one data point, a timer and a channel of the device it is wired to by itself.
		/// </summary>
		private static IPackageFunctionChannelModel LibraryFunction()
		{
			var packageFunction = Mock.Of<IPackageFunctionModel>(f => f.LogicalNameTemplate == "F_{0}" && f.TypeUrn == "urn:function" && f.SupportsTimer && f.Trade == "Trade_Lighting"
				&& f.Parameter == new IPackageParameterModelBase[0]);
			return Mock.Of<IPackageFunctionChannelModel>(c => c.ParentFunctionModel == packageFunction && c.FullName == "Light" && c.LogicalNameTemplate == "Light{0}"
				&& c.TypeUrn == "urn:light" && c.AssignmentType == DataAssignmentType.AutoWired && c.Parameter == new IPackageParameterModelBase[0]
				&& c.DataPoints == new[] { Mock.Of<IPackageDataPointModel>(d => d.Index == 1 && d.Name == "Switch") });
		}

		/// <summary>
		/// The client and Core as the program registers them, the visualization's required entities and parsers, and the
		/// services its Load registers for these jobs.
		/// </summary>
		private static IContainer Build(ISettingsModel settings)
		{
			var builder = ProjectOnTheService.ClientAndCore(settings);
			RegistryWithoutViews.RegisterModuleWithoutViews(builder, new VisualizationModuleRegistry(), "RegisterModule", "RegisterParser", "RegisterProjectScope");
			// Core.Ui's parameter parsers and models (CoreUiModuleRegistry), which the device, channel and function parsers use.
			RegistryWithoutViews.RegisterModuleWithoutViews(builder, new Core.Ui.CoreUiModuleRegistry(), "LoadParameterTypes");
			// The function timer channel and the timer and scenes settings its required entities make (GdsFunctionalChannelsRegistry: the
			// parsers stand in RegisterCommonClasses and RegisterProjectScope, the timer model in Load).
			RegistryWithoutViews.RegisterModuleWithoutViews(builder, new GdsFunctionalChannels.GdsFunctionalChannelsRegistry(), "RegisterCommonClasses", "RegisterProjectScope");
			builder.RegisterType<GdsFunctionalChannels.Models.FunctionTimerModel>().As<GdsFunctionalChannels.Contracts.Model.IFunctionTimerModel>();
			builder.RegisterType<FunctionModelFactory>().As<IFunctionModelFactory>();
			builder.RegisterType<FunctionService>().As<IFunctionService>().As<IFreeChannelService>().SingleInstance();
			builder.RegisterType<EntityAutoWireChannelService>().As<IEntityAutoWireChannelService>().SingleInstance();
			builder.RegisterType<TradeService>().As<ITradeService>().SingleInstance();
			builder.RegisterType<DeviceFunctionsQuantityLicenseService>().As<Core.Contracts.Licensing.IDeviceFeatureLicenseService>().Keyed<Core.Contracts.Licensing.IDeviceFeatureLicenseService>(Core.Contracts.Licensing.DeviceFeatureLicenseContextType.Functions);
			builder.RegisterType<Models.Functions.DatapointviewModel>().As<IDatapointviewModel>().As<IServiceObject>();
			builder.RegisterType<ProfileModel>().As<IProfileModel>().As<IServiceObject>();
			builder.RegisterType<Converter.TradeToSmartIndexConverter>().As<Core.Contracts.Buildings.ITradeToSmartIndexConverter>();
			// The KNX project part Core's required entities make first (KnxDevicesModuleRegistry, whose Load names WPF views).
			builder.RegisterType<KnxProjectPartModel>().As<IKnxSystemSettingsModel>().As<ISystemSettingsModel>().As<IServiceObject>();
			builder.RegisterType<KnxProjectPartModelParser>().As<IEntityParser>().WithMetadata<ParserMetaData>(m => m.For(s => s.Category, EntityType.ProjectPart))
				.WithMetadata<ParserMetaData>(m => m.For(s => s.Model, typeof(KnxProjectPartModel)));
			// Core's device list observes through WPF (as the new project tests replace it).
			builder.RegisterInstance(Mock.Of<IDevicesCollectionProvider>());
			builder.RegisterSource(new VisualizationTests.MockSource());
			return builder.Build(Autofac.Builder.ContainerBuildOptions.IgnoreStartableComponents);
		}
	}
}

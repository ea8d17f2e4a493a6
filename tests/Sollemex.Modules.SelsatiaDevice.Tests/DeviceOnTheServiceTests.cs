using System;
using System.Collections.Generic;
using System.Linq;
using Autofac;
using Moq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Modules.DoorCommunication.Contracts.Models;
using Selsatia.Sollemex.Modules.DoorCommunication.Models;
using Selsatia.Sollemex.Modules.DoorCommunication.Models.Parser;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Operations;
using Selsatia.Sollemex.Universal.Interfaces.Core;
using Selsatia.Sollemex.Universal.Types;
using Sollemex.Tests.Shared;
using Xunit;
using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Tests
{
	/// <summary>
	/// A door communication device added to a project of the configuration service that the host manager starts on this machine,
	/// as the device module adds it, with components made by Core's component service and a channel reference linked to a channel
	/// as Core's channel reference service links them; a program started afterwards reads them back.
	/// </summary>
	public class DeviceOnTheServiceTests
	{
		/// <summary>
		/// The device, its sub device, its commissioning state, the components with their channel, sub component and channel
		/// reference, and the reference's link to the channel are found again by a program started afterwards.
		/// </summary>
		[Fact]
		public void DcsDeviceItsComponentsAndAConnectedChannelReference_AreStoredAndReadBack()
		{
			var device = NewDcsDevice("dcsdevice", out var settings, out var container, out var projectUri);
			IChannelModel camera;
			IChannelRefModel cameraOfTheDisplay;
			using (var repository = ProjectOnTheService.RepositoryWithNewItems(container))
			{
				// The door station with its camera and the indoor station whose display holds the camera's reference, as Core's
				// component service makes components from the device's package.
				var subDevice = repository.GetChildCollection<ISubDeviceModel>(device, QualifiedName.SubDevices).Single();
				var components = container.Resolve<IComponentService>();
				var station = components.CreateComponentModel(Component("DoorStation", channel: Channel("Camera", CameraUrn)), subDevice, repository);
				var indoor = components.CreateComponentModel(Component("IndoorStation", SubComponent("Display", ChannelRef("Camera", CameraUrn))), subDevice, repository);
				camera = repository.GetChildCollection<IChannelModel>(station, QualifiedName.Channels).Single();
				cameraOfTheDisplay = repository.GetChildCollection<IChannelRefModel>(repository.GetChildCollection<ISubComponentModel>(indoor, QualifiedName.GenericSubComponents).Single(), QualifiedName.ChannelRefs).Single();
				repository.SaveChanges("ChangeLogCreatedElement");
			}

			// The display's reference connected to the camera as Core's channel reference service (CreateReference) links them; the
			// service itself first reads the reference's present links, as association collections, which observe through WPF's weak
			// events.
			using (var repository = ProjectOnTheService.RepositoryWithNewItems(container))
			{
				repository.CreateAssociation(cameraOfTheDisplay, camera, QualifiedName.ChannelRefAndChannelAssociation);
				repository.SaveChanges("ChangeLogCreatedReference");
			}

			var reopened = Build(settings);
			var cache = reopened.Resolve<IObjectCacheFacade>();
			var service = reopened.Resolve<ICurrentSelectedServiceProvider>();
			var stored = cache.GetModelCollection<IPhysicalDeviceModel>(cache.GetModelCollection<ISystemSettingsModel>(projectUri + "/projectparts").Single().Id.UriString + "/devices").Single();
			var storedSubDevice = cache.GetModelCollection<ISubDeviceModel>(stored.Id.UriString + "/subdevices").Single();
			var storedComponents = cache.GetModelCollection<IComponentModel>(storedSubDevice.Id.UriString + "/components").ToList();
			Assert.Equal(new[] { "DoorStation", "IndoorStation" }, storedComponents.Select(c => c.EntityName).OrderBy(n => n));
			// The device's commissioning state, in which the commissioning module's state service has given each added component
			// its configuration state (read as the service holds it: the parsed state's component list raises its changes through
			// WPF's ListCollectionView).
			var commissioningState = service.Read(projectUri + "/devicecommissioningstates").DataResponse.Descendants(Configuration + "DeviceCommissioningState").Single();
			Assert.Equal(stored.Id.Id, (string)commissioningState.Element(Configuration + "DeviceId"));
			Assert.Equal(storedComponents.Select(c => c.Id.Id).OrderBy(id => id), commissioningState.Descendants(Configuration + "ComponentState").Select(c => (string)c.Attribute("Id")).OrderBy(id => id));
			var display = cache.GetModelCollection<ISubComponentModel>(storedComponents.Single(c => c.EntityName == "IndoorStation").Id.UriString + "/genericsubcomponents").Single();
			var reference = cache.GetModelCollection<IChannelRefModel>(display.Id.UriString + "/channelrefs").Single();
			var storedCamera = cache.GetModelCollection<IChannelModel>(storedComponents.Single(c => c.EntityName == "DoorStation").Id.UriString + "/channels").Single();
			// The connection from both ends, read as the client loads associations.
			int Linked(IServiceObject end) => service.Read(IdObject.GetChildCollectionUri(end.Id.UriString, QualifiedName.ChannelRefAndChannelAssociation)).DataResponse.Elements().Count();
			Assert.Equal(1, Linked(reference));
			Assert.Equal(1, Linked(storedCamera));
		}

		/// <summary>
		/// A project on the service with the door communication system, as the module's required entities make it, and a DCS
		/// device added as the device module adds one.
		/// </summary>
		private static IPhysicalDeviceModel NewDcsDevice(string folder, out ISettingsModel settings, out IContainer container, out string projectUri)
		{
			Core.Ui.Tests.HostManagerOnThisMachine.Start(folder);
			settings = new Mock<ISettingsModel>().SetupAllProperties().Object;
			settings.UserName = "test";
			container = Build(settings);
			var projectId = ProjectOnTheService.Create(container, settings, "DoorCommunicationSettings");
			projectUri = "projects/$" + projectId;
			IProjectModel project;
			using (var repository = container.Resolve<IRepositoryFactory>().CreateRepository())
			{
				project = repository.GetById<IProjectModel>(new IdObject(projectUri, projectId));
				container.Resolve<IModelCreator>().GetOrCreate<IDoorCommunicationSystemSettingsModel>(repository, project.Id, QualifiedName.ProjectParts, true, p => p.SystemType.Equals(SystemTypeEnum.Dcs));
				repository.SaveChanges(false);
			}

			container.Resolve<IDeviceCommissioningStateService>().RegisterEvents();
			return container.Resolve<IDeviceCreateOnlyOperation>().Execute(project, null, Package());
		}

		/// <summary>
		/// A project saved as a template forgets which hardware its devices were paired with: Core's template cleaner finds the
		/// devices below the project's system settings.
		/// </summary>
		[Fact]
		public void ProjectTemplateCleaner_ClearsThePairedDevicesIdentity()
		{
			var device = NewDcsDevice("dcstemplate", out var settings, out var container, out var projectUri);
			using (var repository = ProjectOnTheService.RepositoryWithNewItems(container))
			{
				device.DeviceId = "0123456789";
				device.MacAddress = "00:11:22:33:44:55";
				repository.Update(device);
				repository.SaveChanges(false);
			}

			using (var repository = ProjectOnTheService.RepositoryWithNewItems(container))
			{
				container.Resolve<IEnumerable<IProjectTemplateCleaner>>().OfType<Core.Device.ProjectTemplateDeviceCleaner>().Single()
					.Clean(repository, repository.GetById<IProjectModel>(new IdObject(projectUri, projectUri.Substring("projects/$".Length))));
				repository.SaveChanges(false);
			}

			var cache = Build(settings).Resolve<IObjectCacheFacade>();
			var stored = cache.GetModelCollection<IPhysicalDeviceModel>(cache.GetModelCollection<ISystemSettingsModel>(projectUri + "/projectparts").Single().Id.UriString + "/devices").Single();
			Assert.Equal(new[] { string.Empty, string.Empty }, new[] { stored.DeviceId, stored.MacAddress });
		}

		private static readonly System.Xml.Linq.XNamespace Configuration = Universal.Infrastructure.XmlNamespace.Configuration;

		private const string CameraUrn = "de.selsatia.schema.channels.DCS.Camera";

		private static IPackageDeviceModel Package()
		{
			var subDevice = new Mock<IPackageSubDeviceModel> { DefaultValue = DefaultValue.Mock };
			subDevice.Setup(s => s.Name).Returns("Intercom");
			subDevice.Setup(s => s.SystemType).Returns(SystemTypeEnum.Dcs);
			subDevice.Setup(s => s.Channels).Returns(new IPackageChannelModel[0]);
			subDevice.Setup(s => s.Parameter).Returns(new List<IPackageParameterModelBase>());
			subDevice.Setup(s => s.Versions).Returns(Mock.Of<IPackageVersionsModel>());
			var package = new Mock<IPackageDeviceModel> { DefaultValue = DefaultValue.Mock };
			package.Setup(p => p.PackageId).Returns("dcs");
			package.Setup(p => p.Name).Returns("Door communication gateway");
			package.Setup(p => p.Type).Returns("DCSGW");
			package.Setup(p => p.SystemType).Returns(SystemTypeEnum.Dcs);
			package.Setup(p => p.FirmwareVersion).Returns(new Version(1, 2, 0));
			package.Setup(p => p.HardwareVersion).Returns("1");
			package.Setup(p => p.SubDevices).Returns(new[] { subDevice.Object });
			package.Setup(p => p.CrossDeviceFeatures).Returns((Core.Contracts.Package.DeviceFeatures.IPackageFeatureDefinitions)null);
			package.Setup(p => p.GdsDeviceChannelComponentsStateVersion).Returns(new Version(2, 0));
			return package.Object;
		}

		private static IPackageComponentModel Component(string name, IPackageSubComponentModel contained = null, IPackageChannelModel channel = null)
		{
			var component = PackageComponent<IPackageComponentModel>(name, channel: channel);
			component.Setup(c => c.SubComponents).Returns(contained == null ? new IPackageSubComponentModel[0] : new[] { contained });
			return component.Object;
		}

		private static IPackageSubComponentModel SubComponent(string name, IPackageChannelRefModel channelRef)
		{
			var subComponent = PackageComponent<IPackageSubComponentModel>(name, channelRef);
			subComponent.Setup(c => c.Type).Returns(SubComponentType.Contains);
			subComponent.Setup(c => c.Count).Returns(1);
			return subComponent.Object;
		}

		private static Mock<T> PackageComponent<T>(string name, IPackageChannelRefModel channelRef = null, IPackageChannelModel channel = null) where T : class, IPackageComponentModelBase
		{
			var component = new Mock<T> { DefaultValue = DefaultValue.Mock };
			component.Setup(c => c.Name).Returns(name);
			component.Setup(c => c.TypeUrn).Returns("de.selsatia.schema.components.DCS." + name);
			component.Setup(c => c.LogicalNameTemplate).Returns(name + "{0}");
			component.Setup(c => c.SystemType).Returns(SystemTypeEnum.Dcs);
			component.As<IPackageParameterHostModel>().Setup(c => c.Parameter).Returns(new List<IPackageParameterModelBase>());
			component.Setup(c => c.SlotsDefinitions).Returns((IPackageSlotsDefinitionsModel)null);
			component.Setup(c => c.Channels).Returns(channel == null ? new IPackageChannelModel[0] : new[] { channel });
			component.Setup(c => c.ChannelRefDictionary).Returns(channelRef == null ? new Dictionary<string, IPackageChannelRefModel>() : new Dictionary<string, IPackageChannelRefModel> { { channelRef.Name, channelRef } });
			return component;
		}

		private static IPackageChannelModel Channel(string name, string typeUrn) =>
			Mock.Of<IPackageChannelModel>(c => c.Name == name && c.LogicalNameTemplate == name + "{0}" && c.TypeUrn == typeUrn && c.Count == 1 && c.DataPoints == new IPackageDataPointModel[0], MockBehavior.Loose);

		private static IPackageChannelRefModel ChannelRef(string name, string referenceUrn)
		{
			var channelRef = new Mock<IPackageChannelRefModel> { DefaultValue = DefaultValue.Mock };
			channelRef.Setup(c => c.Name).Returns(name);
			channelRef.Setup(c => c.LogicalNameTemplate).Returns(name + "{0}");
			channelRef.Setup(c => c.TypeUrn).Returns(referenceUrn + ".Ref");
			channelRef.Setup(c => c.ReferenceUrn).Returns(referenceUrn);
			channelRef.Setup(c => c.Count).Returns(1);
			channelRef.Setup(c => c.Parameter).Returns(new List<IPackageParameterModelBase>());
			channelRef.Setup(c => c.Dependencies).Returns(new IPackageParameterDependency[0]);
			return channelRef.Object;
		}

		/// <summary>
		/// The client and Core as the program registers them; of SelsatiaDeviceModuleRegistry (its Load names WPF views) the device
		/// creation, channel and data point services, of DoorCommunicationModuleRegistry the door communication system settings, of
		/// the commissioning module the commissioning state's parser, replayed as they make them; the connection to devices is a mock.
		/// </summary>
		private static IContainer Build(ISettingsModel settings)
		{
			var builder = ProjectOnTheService.ClientAndCore(settings);
			builder.RegisterType<DeviceCreateOnlyOperation>().As<IDeviceCreateOnlyOperation>();
			builder.RegisterType<Channels.ChannelService>().As<IChannelService>().SingleInstance();
			builder.RegisterType<DataPointOperations>().As<Interfaces.IDataPointOperations>().SingleInstance();
			builder.RegisterType<DoorCommunicationProjectPartModelParser>().As<IEntityParser>()
				.WithMetadata<ParserMetaData>(m => { m.For(s => s.Category, EntityType.ProjectPart); m.For(s => s.Model, typeof(DoorCommunicationProjectPartModel)); });
			builder.RegisterType<Core.Commissioning.DeviceCommissioningStateModelParser>().As<IEntityParser>().WithMetadata<ParserMetaData>(m =>
			{
				m.For(em => em.Category, EntityType.DeviceCommissioningState);
				m.For(em => em.Model, typeof(DeviceCommissioningState).GetNestedType("DeviceCommissioningStateVersionGuard", System.Reflection.BindingFlags.NonPublic));
			});
			// The commissioning module's state of a component, replayed as CommissioningModuleRegistry makes it (its Load names WPF
			// views; the types are internal to the module), and its commissioning state service, which follows the added components.
			var commissioning = typeof(Core.Commissioning.DeviceCommissioningStateService).Assembly;
			Type Internal(string name) => commissioning.GetType("Selsatia.Sollemex.Core.Commissioning." + name, true);
			builder.RegisterType(Internal("Models.GdsResponseHandling.GdsComponentsStateResponseParserV2+JSonConfigurationResultV2")).As<IJSonConfigurationResultV2>();
			builder.RegisterType(Internal("Models.GdsResponseHandling.GdsComponentsStateResponseParserV2+ConfigurationResultV2")).As(Internal("Interfaces.IConfigurationResultV2"));
			builder.RegisterType(Internal("ComponentConfigurationState")).Keyed<IComponentConfigurationState>(2).UsingConstructor(typeof(string), Internal("Interfaces.IConfigurationResultV2"));
			builder.RegisterType<Core.Commissioning.DeviceCommissioningStateService>().As<IDeviceCommissioningStateService>().SingleInstance();
			builder.RegisterType<DoorCommunicationProjectPartModel>().As<IDoorCommunicationSystemSettingsModel>().As<ISystemSettingsModel>().As<IServiceObject>();
			// Core.Ui's parameter types (CoreUiModuleRegistry), as the program registers them.
			RegistryWithoutViews.RegisterModuleWithoutViews(builder, new Core.Ui.CoreUiModuleRegistry(), "LoadParameterTypes");
			builder.RegisterType<Core.Ui.Buildings.SmartIndexCalculator>().As<Core.Contracts.Buildings.ISmartIndexCalculator>();
			// The package's localization (the packages' own texts) and the connection to devices.
			builder.RegisterInstance(Mock.Of<ILocalizationService>());
			builder.RegisterInstance(Mock.Of<IErrorLocalizationService>());
			builder.RegisterInstance(Mock.Of<IProductInformationService>());
			// The firmware support check against the packages found on this machine (the package here is made by the test).
			builder.RegisterInstance(Mock.Of<IDeviceSupportService>());
			builder.RegisterInstance(Mock.Of<IStatefulConnectionPool>());
			// What the KNX data point module hands in (the package's channels here hold no data points).
			builder.RegisterInstance(Mock.Of<KNXDataPoint.Contracts.IDataPointProducer>());
			builder.RegisterInstance(Mock.Of<KNXDataPoint.Contracts.IKnx2GdsTypeMapper>());
			// Core's intercom restriction (checked when a device goes into a room) asks the package features and the device list,
			// which observes through WPF's weak events.
			builder.RegisterInstance(Mock.Of<Contracts.Package.IFeatureService>());
			builder.RegisterInstance(Mock.Of<Core.Contracts.DevicePackage.IAvailableDevicePackageCollection>());
			builder.RegisterInstance(Mock.Of<IDevicesCollectionProvider>());
			// The project's packages (the device module's) and what the SyriTro module hands in to Core's component service.
			builder.RegisterInstance(Mock.Of<Contracts.Package.IPackageService>());
			builder.RegisterInstance(Mock.Of<Core.Contracts.DevicePackage.IProjectDevicePackageCollection>());
			builder.RegisterInstance(Mock.Of<ISensorVisualizationService>());
			builder.RegisterInstance(Mock.Of<Core.Contracts.SlotDefinitions.ISlotConnectionService>());
			return builder.Build(Autofac.Builder.ContainerBuildOptions.IgnoreStartableComponents);
		}
	}
}

using System.Linq;
using Autofac;
using Moq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Package.DeviceFeatures;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Mapping;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Services;
using Selsatia.Sollemex.Modules.SyriTro.Services;
using Selsatia.Sollemex.Universal.Interfaces.Core;
using Selsatia.Sollemex.Universal.Types;
using Sollemex.Tests.Shared;
using Xunit;
using Proxy = Selsatia.Sollemex.Modules.SyriTro.Tests.SensorVisualizationOnTheServiceTests.AssociationsReadFromTheService;

namespace Selsatia.Sollemex.Modules.SyriTro.Tests
{
	/// <summary>
	/// DualTec connections (DualTecConnectionService, as SlotConnectionService calls it) of a component's channel on the
	/// configuration service that the host manager starts on this machine, on a project made with Core's required entities.
	/// </summary>
	public class DualTecConnectionOnTheServiceTests
	{
		/// <summary>
		/// A function and a channel mapping connected to a component channel are stored, found from the channel by a program
		/// started afterwards and disconnected there.
		/// </summary>
		[Fact]
		public void ConsumersConnectedToAComponentChannelAreFoundAndDisconnected()
		{
			ChannelMappingOnTheServiceTests.HostManager.Value.ToString();
			var settings = new Mock<ISettingsModel>().SetupAllProperties();
			settings.Object.UserName = "test";
			var container = ChannelMappingOnTheServiceTests.Build(settings.Object);
			var projectId = ProjectOnTheService.Create(container, settings.Object, withCore: true);
			IIdObject channelId, functionId, mappingId;
			using (var repository = container.Resolve<IRepositoryFactory>().CreateRepository())
			{
				var project = repository.GetById<IProjectModel>(new IdObject("projects/$" + projectId, projectId));
				var creator = container.Resolve<IModelCreator>();
				var system = repository.GetChildCollection<ISystemSettingsModel>(project, QualifiedName.ProjectParts).First();
				var device = creator.Create<IPhysicalDeviceModel>(repository, system.Id, QualifiedName.Devices, d => d.EntityName = "Actuator unit", d => d.FirmwareVersion = new System.Version(1, 0));
				var subDevice = creator.Create<ISubDeviceModel>(repository, device.Id, QualifiedName.SubDevices, s => s.EntityName = "Actuator unit");
				var component = creator.Create<IComponentModel>(repository, subDevice.Id, QualifiedName.Components, c => c.EntityName = "Dimmer");
				var channel = container.Resolve<System.Func<IIdObject, IChannelInformation, IChannelModel>>()(IdObject.CreateNewId(component, QualifiedName.Channels),
					new ChannelInformation("Light", "urn:light", "Light", null, null, true, true, slotId: "light"));
				repository.Create(channel);
				var function = creator.Create<IFunctionModel>(repository, project.Id, QualifiedName.ChannelViews, f => f.EntityName = "Ceiling light", f => f.ChannelTypeUrn = "urn:light");
				var mapping = creator.Create<IChannelMappingModel>(repository, project.Id, QualifiedName.ChannelMappings, m => m.EntityName = "Button", m => m.ChannelTypeUrn = "urn:light");
				repository.SaveChanges("ChangeLogCreatedElement");
				(channelId, functionId, mappingId) = (channel.Id, function.Id, mapping.Id);
			}

			using (var repository = container.Resolve<IRepositoryFactory>().CreateRepository())
			{
				var channel = repository.GetById<IChannelModel>(channelId);
				Service(container).Connect(repository.GetById<IFunctionModel>(functionId), channel, repository);
				Service(container).Connect(repository.GetById<IChannelMappingModel>(mappingId), channel, repository);
				repository.SaveChanges("ChangeLogConnectedChannelToChannelview");
			}

			// Found from both ends by a program started afterwards and disconnected there as the slot connection service
			// disconnects a slot's consumers (DisconnectConsumers, which reads the channel's functions and channel mappings).
			var opened = ChannelMappingOnTheServiceTests.Build(settings.Object);
			var service = opened.Resolve<ICurrentSelectedServiceProvider>();
			Assert.Contains(channelId.Id, service.AssociationEntries(functionId, QualifiedName.Channels).Single());
			Assert.Contains(channelId.Id, service.AssociationEntries(mappingId, QualifiedName.Channels).Single());
			Assert.Contains(functionId.Id, service.AssociationEntries(channelId, QualifiedName.ChannelViews).Single());
			Assert.Contains(mappingId.Id, service.AssociationEntries(channelId, QualifiedName.ChannelMappings).Single());
			using (var scope = SlotConnections(opened))
			using (var repository = Proxy.Proxy(opened))
			{
				scope.Resolve<SlotConnectionService>().DisconnectConsumers(repository.GetById<IComponentModel>(channelId.GetParentIdObject()), "light", repository);
				repository.SaveChanges("ChangeLogDisconnectedChannelToChannelview");
			}

			Assert.Empty(service.AssociationEntries(functionId, QualifiedName.Channels));
			Assert.Empty(service.AssociationEntries(mappingId, QualifiedName.Channels));
			Assert.Empty(service.AssociationEntries(channelId, QualifiedName.ChannelViews));
		}

		/// <summary>
		/// A function connected to a sub device's own channel, the device feature that its package's feature channel names (the
		/// slot's operation id), is found from both ends by a program started afterwards and disconnected there.
		/// </summary>
		[Fact]
		public void ConsumerConnectedToADeviceFeatureChannelIsFoundAndDisconnected()
		{
			ChannelMappingOnTheServiceTests.HostManager.Value.ToString();
			var settings = new Mock<ISettingsModel>().SetupAllProperties();
			settings.Object.UserName = "test";
			var container = ChannelMappingOnTheServiceTests.Build(settings.Object);
			var projectId = ProjectOnTheService.Create(container, settings.Object, withCore: true);
			// The device package provides the feature channel "light" named like the sub device's channel.
			void FeatureChannel(IContainer program) => program.Resolve<Mock<IAvailableDevicePackageCollection>>().Setup(p => p[It.IsAny<string>()]).Returns(Mock.Of<IPackageDeviceModel>(d =>
				d.CrossDeviceFeatures.DeviceFeatures.ProvidedFeatures == new[] { Mock.Of<IPackageProvidedFeature>(f => f.TypeUrn == "urn:feature" && f.FeaturedChannels == new[] { Mock.Of<IPackageFeaturedChannel>(c => c.Id == "light" && c.Name == "Light") }) }));
			FeatureChannel(container);
			IIdObject subDeviceId, channelId, functionId;
			using (var repository = container.Resolve<IRepositoryFactory>().CreateRepository())
			{
				var project = repository.GetById<IProjectModel>(new IdObject("projects/$" + projectId, projectId));
				var creator = container.Resolve<IModelCreator>();
				var system = repository.GetChildCollection<ISystemSettingsModel>(project, QualifiedName.ProjectParts).First();
				var device = creator.Create<IPhysicalDeviceModel>(repository, system.Id, QualifiedName.Devices, d => d.EntityName = "Actuator unit", d => d.FirmwareVersion = new System.Version(1, 0));
				var subDevice = creator.Create<ISubDeviceModel>(repository, device.Id, QualifiedName.SubDevices, s => s.EntityName = "Actuator unit");
				var channel = container.Resolve<System.Func<IIdObject, IChannelInformation, IChannelModel>>()(IdObject.CreateNewId(subDevice, QualifiedName.Channels),
					new ChannelInformation("Light", "urn:light", "Light", null, null, true, true));
				repository.Create(channel);
				var function = creator.Create<IFunctionModel>(repository, project.Id, QualifiedName.ChannelViews, f => f.EntityName = "Ceiling light", f => f.ChannelTypeUrn = "urn:light");
				repository.SaveChanges("ChangeLogCreatedElement");
				(subDeviceId, channelId, functionId) = (subDevice.Id, channel.Id, function.Id);
			}

			// The channel is an actuator to DualTec, so the function can be connected to it.
			container.Resolve<Mock<IDualTecInformationService>>().Setup(s => s.GetActuatorInformation(It.IsAny<IChannelConnectorConnectable>())).Returns(Mock.Of<IDualTecChannelInformation>());
			using (var scope = SlotConnections(container))
			using (var repository = Proxy.Proxy(container))
			{
				scope.Resolve<SlotConnectionService>().ConnectConsumer(repository.GetById<ISubDeviceModel>(subDeviceId), "light", repository.GetById<IFunctionModel>(functionId), repository);
				repository.SaveChanges("ChangeLogConnectedChannelToChannelview");
			}

			var opened = ChannelMappingOnTheServiceTests.Build(settings.Object);
			FeatureChannel(opened);
			var service = opened.Resolve<ICurrentSelectedServiceProvider>();
			Assert.Contains(channelId.Id, service.AssociationEntries(functionId, QualifiedName.Channels).Single());
			Assert.Contains(functionId.Id, service.AssociationEntries(channelId, QualifiedName.ChannelViews).Single());
			using (var scope = SlotConnections(opened))
			using (var repository = Proxy.Proxy(opened))
			{
				scope.Resolve<SlotConnectionService>().DisconnectConsumers(repository.GetById<ISubDeviceModel>(subDeviceId), "light", repository);
				repository.SaveChanges("ChangeLogDisconnectedChannelToChannelview");
			}

			Assert.Empty(service.AssociationEntries(functionId, QualifiedName.Channels));
			Assert.Empty(service.AssociationEntries(channelId, QualifiedName.ChannelViews));
		}

		/// <summary>
		/// The slot connection service as SyriTroModuleRegistry registers it, with its slot channel provider and the feature
		/// definitions service that finds a sub device's feature channel in the device package.
		/// </summary>
		private static ILifetimeScope SlotConnections(IContainer container) => container.BeginLifetimeScope(b =>
		{
			b.RegisterInstance(Service(container));
			b.RegisterType<SyriTroSlotChannelProvider>().As<ISyriTroSlotChannelProvider>();
			b.RegisterType<FeatureDefinitionsService>().As<IFeatureDefinitionsService>();
			b.RegisterType<SlotConnectionService>().AsSelf();
		});

		/// <summary>
		/// The connection service as SyriTroModuleRegistry registers it, with the module's channel connector provider; the DualTec
		/// information of the device package and what the other modules hand in are mocks.
		/// </summary>
		private static IDualTecConnectionService Service(IContainer container) => new DualTecConnectionService(
			container.Resolve<IDualTecInformationService>(),
			container.Resolve<ICurrentProjectProvider>(),
			container.Resolve<IRepositoryFactory>(),
			container.Resolve<ISyriTroConsumerProvider>(),
			container.Resolve<IObvobexChannelMappingParameterReadOnlyInvestigator>(),
			new ChannelConnectorConnectableProvider(container.Resolve<IAvailableDevicePackageCollection>()));
	}
}

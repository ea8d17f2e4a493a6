using System.Linq;
using System.Threading.Tasks;
using Autofac;
using Moq;
using Selsatia.Sollemex.ConfigurationServiceClient;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Package.DeviceFeatures;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings;
using Selsatia.Sollemex.Modules.KnxDevices.Models;
using Selsatia.Sollemex.Modules.SyriTro.Models;
using Selsatia.Sollemex.Modules.SyriTro.Services;
using Selsatia.Sollemex.Universal.Interfaces.Core;
using Selsatia.Sollemex.Universal.Types;
using Sollemex.Tests.Shared;
using Xunit;

// The tests that use the host manager on this machine run one after another (it and the program's settings are one per process).
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Selsatia.Sollemex.Modules.SyriTro.Tests
{
	/// <summary>
	/// Channel mappings on the configuration service that the host manager starts on this machine, on a project made with
	/// Core's required entities, through the real client, Core's registry and what SyriTroModuleRegistry registers for its
	/// DualTec classes (its view registrations left out); the device package's definitions and what the other modules hand in
	/// are mocks. The result is read back by a program started afterwards.
	/// </summary>
	public class ChannelMappingOnTheServiceTests
	{
		internal static readonly System.Lazy<Service.HostManager.ServiceManagerConfiguration> HostManager =
			new System.Lazy<Service.HostManager.ServiceManagerConfiguration>(() => Core.Ui.Tests.HostManagerOnThisMachine.Start("syritro"));

		/// <summary>
		/// A device feature of a channel mapped to a visualization function (a button's channel to a device feature): the mapping
		/// is stored in the project with its data point view, which takes the channel's data point of the same name, and is
		/// associated with the hosting device and the function. (Mapping a feature to the device channel itself also sets the
		/// mapping's connection type through ParameterContextInvestigator, which names WPF types: it does not run under Mono.)
		/// </summary>
		[Fact]
		public void DeviceFeatureMappedToAFunctionIsStoredWithItsDataPointView()
		{
			HostManager.Value.ToString();
			var settings = new Mock<ISettingsModel>().SetupAllProperties();
			settings.Object.UserName = "test";
			var container = Build(settings.Object);
			var projectId = ProjectOnTheService.Create(container, settings.Object, withCore: true);
			var project = new IdObject("projects/$" + projectId, projectId);
			IIdObject deviceId, channelId, dataPointId, functionId;
			using (var repository = container.Resolve<IRepositoryFactory>().CreateRepository())
			{
				var creator = container.Resolve<IModelCreator>();
				// Below the system settings, where the program's device creation puts a device.
				var system = repository.GetChildCollection<ISystemSettingsModel>(repository.GetById<IProjectModel>(project), QualifiedName.ProjectParts).First();
				var device = creator.Create<IPhysicalDeviceModel>(repository, system.Id, QualifiedName.Devices, d => d.EntityName = "Actuator", d => d.FirmwareVersion = new System.Version(1, 0));
				var subDevice = creator.Create<ISubDeviceModel>(repository, device.Id, QualifiedName.SubDevices, s => s.EntityName = "Actuator");
				var channel = creator.Create<IChannelModel>(repository, subDevice.Id, QualifiedName.Channels, c => c.EntityName = "Light", c => c.TypeUrn = "urn:light");
				var dataPoint = creator.Create<IDeviceDataPointModel>(repository, channel.Id, QualifiedName.DeviceDataPoints, p => p.EntityName = "Switch", p => p.LogicalName = "Switch");
				var function = creator.Create<IFunctionModel>(repository, project, QualifiedName.ChannelViews, f => f.EntityName = "Ceiling light", f => f.ChannelTypeUrn = "urn:light");
				repository.SaveChanges("ChangeLogCreateDevice");
				(deviceId, channelId, dataPointId, functionId) = (device.Id, channel.Id, dataPoint.Id, function.Id);
			}

			IIdObject mappingId;
			using (var repository = container.Resolve<IRepositoryFactory>().CreateRepository())
			{
				var feature = Mock.Of<ICrossDeviceFeatureResult>(r => r.HostingDevice == repository.GetById<IPhysicalDeviceModel>(deviceId) && r.FeatureTypeUrn == "urn:feature"
					&& r.SupportedFeature == Mock.Of<IPackageSupportedFeature>(f => f.ChannelTypeUrn == "urn:light" && f.MappingTypeUrn == "urn:mapping" && f.Datapoints == new IPackageFeaturedChannelDatapoint[0])
					&& r.Channel == Mock.Of<IPackageFeaturedChannel>(c => c.Datapoints == new IPackageFeaturedChannelDatapoint[0]));
				mappingId = container.Resolve<IChannelMappingService>().Create(repository.GetById<IFunctionModel>(functionId), repository.GetById<IChannelModel>(channelId), feature, repository).Id;
				// The service stores the batch; the cache then raises the change on the project's typed mapping collection (read for
				// the names in use), which names WPF's ListCollectionView: under Mono that raise fails after the save.
				var raised = Record.Exception(() => repository.SaveChanges("ChangeLogCreateChannelMapping"));
				Assert.True(raised == null || raised is System.IO.FileNotFoundException && raised.Message.Contains("PresentationFramework"), raised?.ToString());
			}

			// Read back by a program started afterwards; associations as the client loads them (the collections it fills with them
			// observe through WPF's weak events, which Mono leaves unimplemented).
			var opened = Build(settings.Object);
			var service = opened.Resolve<ICurrentSelectedServiceProvider>();
			using (var repository = opened.Resolve<IRepositoryFactory>().CreateRepository())
			{
				var mapping = repository.GetChildCollection<IChannelMappingModel>(repository.GetById<IProjectModel>(project), QualifiedName.ChannelMappings).Single();
				Assert.Equal(mappingId, mapping.Id);
				Assert.Equal("urn:mapping", mapping.MappingTypeUrn);
				var view = repository.GetChildren<IDatapointviewModel>(mapping, QualifiedName.ChannelMappingDatapointviews).Single();
				Assert.Equal("Switch", view.LogicalName);
				Assert.Contains(dataPointId.Id, service.AssociationEntries(view.Id, QualifiedName.DeviceDataPointsAndDataPointViewsAssociation).Single());
				Assert.Contains(view.Id.Id, service.AssociationEntries(dataPointId, QualifiedName.DatapointViews).Single());
				Assert.Contains(deviceId.Id, service.AssociationEntries(mapping.Id, QualifiedName.ChannelMapping2DeviceAssociation).Single());
				Assert.Contains(functionId.Id, service.AssociationEntries(mapping.Id, QualifiedName.ChannelMapping2ChannelViewAssociation).Single());
				Assert.Contains(mapping.Id.Id, service.AssociationEntries(functionId, QualifiedName.ChannelMappings).Single());
			}
		}

		/// <summary>
		/// The client and Core as the program registers them, the registrations of SyriTroModuleRegistry's DualTec classes that
		/// the mapping uses (replayed), the parameter parsers of Core.Ui and the data point view of the visualization module that they use.
		/// </summary>
		internal static IContainer Build(ISettingsModel settings)
		{
			var builder = ProjectOnTheService.ClientAndCore(settings);
			// SyriTroModuleRegistry.RegisterDualTecClasses (which also names WPF views)
			builder.RegisterType<DatapointviewService>().As<IDatapointviewService>().SingleInstance();
			builder.RegisterType<ObvobexChannelMappingParameterInvestigator>().As<Contracts.Services.IObvobexChannelMappingParameterInvestigator>().SingleInstance();
			builder.RegisterType<Parser.ChannelMappingModelParser>().As<IEntityParser>()
				.WithMetadata<ParserMetaData>(m => { m.For(data => data.Category, EntityType.ChannelMapping); m.For(data => data.Model, typeof(ChannelMappingModel)); });
			builder.RegisterType<ChannelMappingModel>().As<IChannelMappingModel>();
			builder.RegisterType<ChannelMappingService>().As<IChannelMappingService>().SingleInstance();
			RegistryWithoutViews.RegisterModuleWithoutViews(builder, new Core.Ui.CoreUiModuleRegistry(), "LoadParameterTypes");
			RegistryWithoutViews.RegisterModuleWithoutViews(builder, new Visualization.VisualizationModuleRegistry(), "RegisterParser");
			// VisualizationModuleRegistry's Load: the data point view the mapping's views are made of.
			builder.RegisterType<Visualization.Models.Functions.DatapointviewModel>().As<IDatapointviewModel>().As<IServiceObject>();
			// The KNX project part Core's required entities make first (KnxDevicesModuleRegistry, whose Load names WPF views).
			builder.RegisterType<KnxProjectPartModel>().As<IKnxSystemSettingsModel>().As<ISystemSettingsModel>().As<IServiceObject>();
			builder.RegisterType<KnxProjectPartModelParser>().As<IEntityParser>().WithMetadata<ParserMetaData>(m => m.For(s => s.Category, EntityType.ProjectPart))
				.WithMetadata<ParserMetaData>(m => m.For(s => s.Model, typeof(KnxProjectPartModel)));
			// Core's device list observes through WPF (as the new project tests replace it); the device package's channel.
			builder.RegisterInstance(Mock.Of<IDevicesCollectionProvider>());
			var channelDefinition = Mock.Of<IChannelDefinition>(c => c.DataPoints == new[] { Mock.Of<IChannelDataPointDefinition>(d => d.Index == 1 && d.Name == "Switch" && d.Value == Mock.Of<IValueDefinition>(v => v.Urn == "urn:switch")) });
			var packages = new Mock<IPackageDefinitionProvider>();
			packages.Setup(p => p.GetChannelAsync(It.IsAny<string>(), "urn:light")).Returns(Task.FromResult(channelDefinition));
			builder.RegisterInstance(packages.Object);
			builder.RegisterSource(new SyriTroTests.MockSource());
			return builder.Build(Autofac.Builder.ContainerBuildOptions.IgnoreStartableComponents);
		}
	}
}

using System.Linq;
using Autofac;
using Moq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings;
using Selsatia.Sollemex.Core.Contracts.SlotDefinitions;
using Selsatia.Sollemex.Modules.KnxDevices.Models;
using Selsatia.Sollemex.Modules.SyriTro.Services;
using Selsatia.Sollemex.Modules.Visualization.Contracts.Service;
using Selsatia.Sollemex.Modules.Visualization.Service;
using Selsatia.Sollemex.Universal.Interfaces.Core;
using Selsatia.Sollemex.Universal.Types;
using Sollemex.Tests.Shared;
using Xunit;

namespace Selsatia.Sollemex.Modules.SyriTro.Tests
{
	/// <summary>
	/// A sensor channel of a component visualized by a function (SensorVisualizationService, as SlotConnectionService calls it), on
	/// the configuration service that the host manager starts on this machine, on a project made with Core's and the
	/// visualization's required entities; the device package is a mock. Read back and deleted by a program started afterwards.
	/// </summary>
	public class SensorVisualizationOnTheServiceTests
	{
		/// <summary>
		/// The sensor of a grouped slot: its function is placed in the component's location, linked to the sensor channel (and
		/// found from it) and to the grouping channel, which is shown; deleting the visualization from the sensor removes the function.
		/// </summary>
		[Fact]
		public void SensorVisualizationIsLinkedToItsChannelsFoundAndDeleted()
		{
			ChannelMappingOnTheServiceTests.HostManager.Value.ToString();
			var settings = new Mock<ISettingsModel>().SetupAllProperties();
			settings.Object.UserName = "test";
			var open = new Mock<ICurrentProjectProvider>();
			var container = Build(settings.Object, open.Object);
			var projectId = ProjectOnTheService.Create(container, settings.Object, withCore: true);
			IIdObject sensorId, groupId, locationId;
			using (var repository = container.Resolve<IRepositoryFactory>().CreateRepository())
			{
				var project = repository.GetById<IProjectModel>(new IdObject("projects/$" + projectId, projectId));
				open.Setup(p => p.GetCurrentOpenedProject()).Returns(project);
				var creator = container.Resolve<IModelCreator>();
				var system = repository.GetChildCollection<ISystemSettingsModel>(project, QualifiedName.ProjectParts).First();
				var device = creator.Create<IPhysicalDeviceModel>(repository, system.Id, QualifiedName.Devices, d => d.EntityName = "Sensor unit", d => d.FirmwareVersion = new System.Version(1, 0));
				var subDevice = creator.Create<ISubDeviceModel>(repository, device.Id, QualifiedName.SubDevices, s => s.EntityName = "Sensor unit");
				var component = creator.Create<IComponentModel>(repository, subDevice.Id, QualifiedName.Components, c => c.EntityName = "Weather station",
					c => c.SlotDefinitions = container.Resolve<ISlotDefinitionsFactory>().CreateSlotDefinitionsModel(SlotDefinitions()));
				// The component's channels as Core's component channel factory makes them from the package: the sensor and the
				// hidden channel that groups the slot's sensors.
				IIdObject Channel(string name, string slotId, bool shown)
				{
					var channel = container.Resolve<System.Func<IIdObject, IChannelInformation, IChannelModel>>()(IdObject.CreateNewId(component, QualifiedName.Channels),
						new ChannelInformation(name, "urn:" + slotId, name, null, null, shown, shown, slotId: slotId));
					repository.Create(channel);
					return channel.Id;
				}

				sensorId = Channel("Wind", "wind", true);
				groupId = Channel("Weather", "weather", false);
				// The component placed in the building as Core's component service places it.
				var location = repository.GetChildCollection<ILocationModel>(project, QualifiedName.Location).Single();
				repository.CreateAssociation(location, component, QualifiedNames.Associations.LocationToDevice);
				locationId = location.Id;
				repository.SaveChanges("ChangeLogCreatedElement");
			}

			// Made in the repository of the slot connection service (CreateVisualization), which saves it.
			IIdObject functionId;
			using (var repository = AssociationsReadFromTheService.Proxy(container))
			{
				var slot = repository.GetById<IComponentModel>(sensorId.GetParentIdObject()).SlotDefinitions.FindSlots().Single();
				functionId = container.Resolve<ISensorVisualizationService>().CreateSensorVisualization(repository.GetById<IChannelModel>(sensorId), slot, repository).Id;
				repository.SaveChanges("ChangeLogCreatedSensorVisualization");
			}

			// Read back by a program started afterwards; associations as the service holds them.
			var opened = Build(settings.Object, open.Object);
			var service = opened.Resolve<ICurrentSelectedServiceProvider>();
			Assert.Contains(sensorId.Id, service.AssociationEntries(functionId, QualifiedName.SensorVisualizationToComponentChannelAssociation).Single());
			Assert.Contains(groupId.Id, service.AssociationEntries(functionId, QualifiedName.Channels2SensorVisualizations).Single());
			Assert.Contains(functionId.Id, service.AssociationEntries(locationId, QualifiedName.LocationsAndChannelViewsAssociation).Single());
			var visualizations = opened.Resolve<ISensorVisualizationService>();
			using (var repository = AssociationsReadFromTheService.Proxy(opened))
			{
				var sensor = repository.GetById<IChannelModel>(sensorId);
				Assert.Equal(functionId, visualizations.GetSensorVisualizations(sensor, repository).Single().Id);
				Assert.True(repository.GetById<IChannelModel>(groupId).Visible);
				// As the slot connection service deletes it (DeleteVisualization).
				Assert.Equal(new[] { "Wind" }, visualizations.DeleteSensorVisualization(sensor, repository));
				repository.SaveChanges("ChangeLogDeletedSensorVisualization");
			}

			using (var repository = Build(settings.Object, open.Object).Resolve<IRepositoryFactory>().CreateRepository())
			{
				Assert.Empty(repository.GetChildren<IFunctionModel>(repository.GetById<IProjectModel>(open.Object.GetCurrentOpenedProject().Id), QualifiedName.ChannelViews) ?? new IFunctionModel[0]);
				Assert.False(repository.GetById<IChannelModel>(groupId).Visible);
			}
		}

		/// <summary>
		/// A repository of the program whose association reads are answered from the service: the client loads the association
		/// (null for a name the data model lacks on that end), but the collection it hands out observes through WPF's weak events,
		/// which Mono leaves unimplemented.
		/// </summary>
		internal class AssociationsReadFromTheService : Castle.DynamicProxy.IInterceptor
		{
			private readonly IContainer container;

			private AssociationsReadFromTheService(IContainer container) => this.container = container;

			internal static IRepository Proxy(IContainer container) => (IRepository)new Castle.DynamicProxy.ProxyGenerator()
				.CreateInterfaceProxyWithTarget(typeof(IRepository), container.Resolve<IRepositoryFactory>().CreateRepository(), new AssociationsReadFromTheService(container));

			public void Intercept(Castle.DynamicProxy.IInvocation invocation)
			{
				try
				{
					invocation.Proceed();
					return;
				}
				catch (System.NotImplementedException) when (invocation.Method.Name == nameof(IRepository.GetAssociatedEntities))
				{
				}

				var end = (IServiceObject)invocation.Arguments[0];
				var read = container.Resolve<ICurrentSelectedServiceProvider>().Read(IdObject.GetChildCollectionUri(end.Id.UriString, (QualifiedName)invocation.Arguments[1]));
				var type = invocation.Method.GetGenericArguments()[0];
				var byId = typeof(IRepository).GetMethods().Single(m => m.Name == nameof(IRepository.GetById) && m.GetParameters()[0].ParameterType == typeof(IIdObject)).MakeGenericMethod(type);
				var others = read.DataResponse.Descendants(Universal.Infrastructure.XmlNamespace.Configuration + "End").Where(e => (string)e.Attribute("uid") != end.Id.Id)
					.Select(e => byId.Invoke(invocation.Proxy, new object[] { new IdObject((string)e.Attribute("href"), (string)e.Attribute("uid")) })).Where(o => o != null);
				invocation.ReturnValue = System.Activator.CreateInstance(typeof(Universal.Collections.SelsatiaObservableCollection<>).MakeGenericType(type),
					typeof(Enumerable).GetMethod(nameof(Enumerable.Cast)).MakeGenericMethod(type).Invoke(null, new object[] { others }));
			}
		}

		/// <summary>
		/// A slot whose wind sensor is visualized through the weather channel that groups the slot's sensors.
		/// </summary>
		private static IPackageSlotsDefinitionsModel SlotDefinitions()
		{
			var createFunction = Mock.Of<IPackageSlotCreateFunction>(f => f.FunctionUrn == "urn:sensorfunction" && f.FunctionId == "wind" && f.OverChannelId == "weather"
				&& f.Datapoints == new IPackageSlotFunctionDatapoint[0] && f.ChannelParameter == new IPackageSlotChannelParameter[0]);
			IPackageSlotChannelModel SlotChannel(string id, IPackageSlotCreateFunction create) =>
				Mock.Of<IPackageSlotChannelModel>(c => c.Id == id && c.ParameterValueName == id && c.CreateFunction == create && c.SupportedFunctions == new IPackageSlotSupportedFunction[0]);
			var slotChannels = new[] { SlotChannel("wind", createFunction), SlotChannel("weather", null) };
			var slot = Mock.Of<IPackageSlotModel>(s => s.Id == "sensors" && s.Name == "Sensors" && s.ParameterKey == "Sensors" && s.SlotChannels == slotChannels);
			return Mock.Of<IPackageSlotsDefinitionsModel>(d => d.ParameterSetName == "Slots" && d.SlotsName == "Sensors" && d.Slots == new[] { slot } && d.MergedSlots == new IPackageMergedSlotModel[0]);
		}

		/// <summary>
		/// The device package with the function that visualizes the wind sensor.
		/// </summary>
		private static IAvailableDevicePackageCollection Packages()
		{
			var function = new Mock<IPackageFunctionModel>();
			var channel = Mock.Of<IPackageFunctionChannelModel>(c => c.Id == "wind" && c.ParentFunctionModel == function.Object && c.FullName == "Wind" && c.LogicalNameTemplate == "Wind{0}"
				&& c.TypeUrn == "urn:wind" && c.AssignmentType == DataAssignmentType.Manual && c.Parameter == new IPackageParameterModelBase[0] && c.DataPoints == new IPackageDataPointModel[0]);
			function.Setup(f => f.TypeUrn).Returns("urn:sensorfunction");
			function.Setup(f => f.LogicalNameTemplate).Returns("F_{0}");
			function.Setup(f => f.Trade).Returns("Trade_Lighting");
			function.Setup(f => f.Parameter).Returns(new IPackageParameterModelBase[0]);
			function.Setup(f => f.Channels).Returns(new IPackageChannelModel[] { channel });
			var subDevice = Mock.Of<IPackageSubDeviceModel>(s => s.Functions == new[] { function.Object });
			var packages = new Mock<IAvailableDevicePackageCollection>();
			packages.Setup(p => p[It.IsAny<string>()]).Returns(Mock.Of<IPackageDeviceModel>(d => d.SubDevices == new[] { subDevice }));
			return packages.Object;
		}

		/// <summary>
		/// The client and Core as the program registers them; of SyriTroModuleRegistry the sensor visualization and grouping
		/// services, of the visualization module (replayed without its views) its required entities, parsers and the function
		/// service with what it uses, of Core.Ui the parameter types and the location service; the opened project and what the
		/// other modules hand in are mocks.
		/// </summary>
		private static IContainer Build(ISettingsModel settings, ICurrentProjectProvider open)
		{
			var builder = ProjectOnTheService.ClientAndCore(settings);
			builder.RegisterType<SensorVisualizationService>().As<ISensorVisualizationService>();
			builder.RegisterType<SensorGroupingService>().As<Contracts.Services.ISensorGroupingService>();
			RegistryWithoutViews.RegisterModuleWithoutViews(builder, new Core.Ui.CoreUiModuleRegistry(), "LoadParameterTypes");
			RegistryWithoutViews.RegisterModuleWithoutViews(builder, new Visualization.VisualizationModuleRegistry(), "RegisterModule", "RegisterParser");
			builder.RegisterType<Visualization.Models.Functions.DatapointviewModel>().As<IDatapointviewModel>().As<IServiceObject>();
			builder.RegisterType<Visualization.Models.ProfileModel>().As<Core.Contracts.User.Model.IProfileModel>().As<IServiceObject>();
			builder.RegisterType<Visualization.Models.FunctionModelFactory>().As<Visualization.Contracts.Models.IFunctionModelFactory>();
			builder.RegisterType<FunctionService>().As<IFunctionService>().SingleInstance();
			builder.RegisterType<EntityAutoWireChannelService>().As<IEntityAutoWireChannelService>().SingleInstance();
			builder.RegisterType<TradeService>().As<ITradeService>().SingleInstance();
			builder.RegisterType<DeviceFunctionsQuantityLicenseService>().As<Core.Contracts.Licensing.IDeviceFeatureLicenseService>().Keyed<Core.Contracts.Licensing.IDeviceFeatureLicenseService>(Core.Contracts.Licensing.DeviceFeatureLicenseContextType.Functions);
			builder.RegisterType<Visualization.Converter.TradeToSmartIndexConverter>().As<ITradeToSmartIndexConverter>();
			builder.RegisterGeneric(typeof(ConfigurationServiceClient.Model.OrderingCalculator<>)).As(typeof(IOrderingCalculator<>));
			builder.RegisterType<Core.Ui.Buildings.LocationService>().As<ILocationService>().WithParameter(TypedParameter.From(Enumerable.Empty<IZoneServiceAddOn>()));
			// The KNX project part Core's required entities make first (KnxDevicesModuleRegistry, whose Load names WPF views).
			builder.RegisterType<KnxProjectPartModel>().As<IKnxSystemSettingsModel>().As<ISystemSettingsModel>().As<IServiceObject>();
			builder.RegisterType<KnxProjectPartModelParser>().As<IEntityParser>().WithMetadata<ParserMetaData>(m => m.For(s => s.Category, EntityType.ProjectPart))
				.WithMetadata<ParserMetaData>(m => m.For(s => s.Model, typeof(KnxProjectPartModel)));
			builder.RegisterInstance(Mock.Of<IDevicesCollectionProvider>());
			builder.RegisterInstance(open);
			builder.RegisterInstance(Packages());
			builder.RegisterSource(new SyriTroTests.MockSource());
			return builder.Build(Autofac.Builder.ContainerBuildOptions.IgnoreStartableComponents);
		}
	}
}

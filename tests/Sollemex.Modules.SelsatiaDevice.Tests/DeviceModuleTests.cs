using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Autofac;
using Autofac.Features.Indexed;
using Moq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Device.Credentials;
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Responses;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.Services;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Types;
using Xunit;
using static Sollemex.Tests.Shared.UndispatchedValidator;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Tests
{
	/// <summary>
	/// The device module's project check, device rules and a device's channels through the classes
	/// SelsatiaDeviceModuleRegistry registers, with Core's services mocked. The navigation, side bar, intercom list and import-from-bus view models and
	/// services watch their models with WPF's weak event managers, which Mono does not implement (NotImplementedException):
	/// they are not run here.
	/// </summary>
	public class DeviceModuleTests
	{
		private readonly Mock<IDevicesCollectionProvider> devices = new Mock<IDevicesCollectionProvider>();
		private readonly Mock<IStatefulConnectionPool> connections = new Mock<IStatefulConnectionPool>();
		private readonly Mock<ICurrentProjectProvider> project = new Mock<ICurrentProjectProvider>();
		private readonly Mock<IPackageService> packages = new Mock<IPackageService>();
		private readonly Mock<IDeviceCredentialsService> credentials = new Mock<IDeviceCredentialsService>();
		private readonly Mock<IRepository> repository = new Mock<IRepository>();
		private readonly IContainer container;

		public DeviceModuleTests()
		{
			var builder = new ContainerBuilder();
			RegisterAsTheRegistryDoes(builder);
			var extractor = new Mock<IBuildingStructureExtractor>();
			extractor.Setup(e => e.GetNavigationRequestsToTargetWithRoot(It.IsAny<IIdObject>(), "ProjectCheck")).Returns(new INavigationRequest[0]);
			builder.RegisterInstance(extractor.Object);
			foreach (var mock in new Mock[] { devices, connections, project, packages, credentials, new Mock<INavigationRequestCreator>(), new Mock<IDeviceCredentialsMacPasswordAndTypeProvider>(),
				new Mock<IComponentService>(), new Mock<IChannelRefService>() })
			{
				builder.RegisterInstance(mock.Object).As(mock.GetType().GetGenericArguments()[0]);
			}

			container = builder.Build();
		}

		/// <summary>
		/// SelsatiaDeviceModuleRegistry's Load can't run under Mono (its one method names WPF views and windows, whose
		/// PresentationFramework Mono lacks): its registrations of the project check, the commissioning's device check and the
		/// device services are made here as it makes them.
		/// </summary>
		private static void RegisterAsTheRegistryDoes(ContainerBuilder builder)
		{
			var module = typeof(SelsatiaDeviceModuleRegistry).Assembly;
			builder.RegisterType<SelsatiaDeviceValidator>().As<IValidator>();
			builder.RegisterType<Validator.PairedDevicesValidator>().As<IValidator>().SingleInstance();
			builder.RegisterType(module.GetType("Selsatia.Sollemex.Modules.SelsatiaDevice.Validator.PairedDevicesValidator+DeviceSpecificValidator", true))
				.Keyed<IValidatorAsync>(ValidatorBase.ValidatorTypeEnum.DeviceSpecific);
			builder.RegisterType<Validator.ChannelRefValidator>().As<IValidator>().SingleInstance();
			builder.RegisterType<DeviceCredentialsValidator>().As<IValidator>().SingleInstance();
			builder.RegisterType<Services.FeatureMasterDeviceService>().As<IFeatureMasterDeviceService>();
			builder.RegisterType(module.GetType("Selsatia.Sollemex.Modules.SelsatiaDevice.Services.MustHaveDeviceCertificateProvider", true)).As<IMustHaveDeviceCertificateProvider>();
		}

		private static IPhysicalDeviceModel Device(string name, string type = "GIADEVKX01", string certificate = null, string packageId = null)
		{
			return Mock.Of<IPhysicalDeviceModel>(d => d.EntityName == name && d.DeviceId == name && d.Type == type && d.DeviceCredentialsContent == certificate
				&& d.PackageId == packageId && d.Id == new IdObject("devices/" + name, name));
		}

		private void ProjectHolds(params IPhysicalDeviceModel[] physicalDevices)
		{
			devices.Setup(d => d.GetAllPhysicalDevices()).Returns(new SelsatiaObservableCollection<IPhysicalDeviceModel>(physicalDevices));
			devices.Setup(d => d.GetPhysicalDevicesBy(It.IsAny<Predicate<IPhysicalDeviceModel>>()))
				.Returns<Predicate<IPhysicalDeviceModel>>(match => new SelsatiaObservableCollection<IPhysicalDeviceModel>(physicalDevices.Where(d => match(d))));
		}

		[Fact]
		public void ProjectCheck_ReportsSharedNamesSharedCertificatesAndMissingMandatoryCertificates()
		{
			ProjectHolds(Device("Lamp", certificate: "cert-1"), Device("Lamp", certificate: "cert-1"), Device("Server", "GIOSRVKX03"));
			credentials.Setup(c => c.CreateCredentials(It.IsAny<IPhysicalDeviceModel>())).Returns(Mock.Of<IDeviceCredentials>(r => r.Result == DeviceCredentialsResult.Success));
			devices.Setup(d => d.GetAllPairedDevices()).Returns(new SelsatiaObservableCollection<IPhysicalDeviceModel>());

			var messages = container.Resolve<IEnumerable<IValidator>>().OfType<ValidatorBase>().Select(Undispatched)
				.SelectMany(validator => { validator.Validate(); return validator.Messages; }).ToList();

			Assert.Equal(2, messages.Count(m => m.Level == ErrorLevel.Info && m.Text.Contains("Lamp")));
			Assert.Equal(2, messages.Count(m => m.Level == ErrorLevel.Error && m.Text == string.Format(Properties.Resources.DeviceCertificateIsNotUnique, "Lamp")));
			Assert.Single(messages, m => m.Level == ErrorLevel.Error && m.Text == string.Format(Properties.Resources.DeviceCertificateIsMustBePwMacTypeCertificate, "Server"));
		}

		[Fact]
		public void ProjectCheck_WarnsOfPairedDevicesThatAreOfflineOrRefuseAccess()
		{
			ProjectHolds();
			var offline = Device("Offline");
			var locked = Device("Locked");
			devices.Setup(d => d.GetAllPairedDevices()).Returns(new SelsatiaObservableCollection<IPhysicalDeviceModel>(new[] { offline, locked, Device("Online") }));
			connections.Setup(p => p.GetConnection(It.IsAny<string>())).Returns<string>(id => Mock.Of<IStatefulDeviceConnection>(c => c.IsOffline == (id == "Offline") && c.IsUnauthorized == (id == "Locked")));

			var validator = Undispatched(container.Resolve<IEnumerable<IValidator>>().OfType<Validator.PairedDevicesValidator>().Single());
			validator.Validate();

			Assert.Equal(new[] { string.Format(Properties.Resources.ValidationDeviceNotAvailable, "Offline"), string.Format(Properties.Resources.ValidationDeviceNotAuthorized, "Locked") },
				validator.Messages.Select(m => m.Text));
			Assert.All(validator.Messages, m => Assert.Equal(ErrorLevel.Warning, m.Level));
		}

		[Fact]
		public async Task CommissioningsDeviceCheck_FindsTheValidatorByItsKeyAndReportsADeviceOfAnotherProject()
		{
			project.Setup(p => p.GetCurrentOpenedProject()).Returns(Mock.Of<IProjectModel>(p => p.LogicalName == "House"));
			connections.Setup(p => p.GetConnection(It.IsAny<string>())).Returns<string>(id => Mock.Of<IStatefulDeviceConnection>(c => c.IsReadable
				&& c.GetDeviceConfigurationIpcAsync(false, true) == Task.FromResult(Mock.Of<IConnectionCommandResult<IGdsResponseForGetDeviceConfiguration>>(r => r.Success
					&& r.Result == Mock.Of<IGdsResponseForGetDeviceConfiguration>(g => g.ProjectId == (id == "Foreign" ? "Garage" : "House"))))));
			var createValidator = container.Resolve<IIndex<ValidatorBase.ValidatorTypeEnum, Func<IPhysicalDeviceModel, IValidatorAsync>>>()[ValidatorBase.ValidatorTypeEnum.DeviceSpecific];

			var foreign = await createValidator(Device("Foreign")).ValidateAsync();
			var own = await createValidator(Device("Own")).ValidateAsync();

			Assert.Equal(string.Format(Properties.Resources.ValidationDeviceNotAssignedToProject, "Foreign"), Assert.Single(foreign).Text);
			Assert.Empty(own);
		}

		[Fact]
		public void FeatureMaster_GoesToTheFirstRemainingSupportingDeviceOnlyWhenNoneIsLeft()
		{
			var master = Mock.Of<ISubDeviceModel>(s => s.IsFeatureMaster);
			var first = new Mock<ISubDeviceModel>();
			first.SetupProperty(s => s.IsFeatureMaster, false);
			var removed = Device("Removed", packageId: "pkg");
			var remaining = Device("Remaining", packageId: "pkg");
			var unsupported = Device("Unsupported", packageId: "old");
			ProjectHolds(unsupported, removed, remaining);
			devices.Setup(d => d.GetSubDevices<ISubDeviceModel>(removed, null)).Returns(new[] { master });
			devices.Setup(d => d.GetSubDevices<ISubDeviceModel>(remaining, null)).Returns(new[] { first.Object, Mock.Of<ISubDeviceModel>() });
			devices.Setup(d => d.GetSubDevices<ISubDeviceModel>(unsupported, null)).Returns(new[] { Mock.Of<ISubDeviceModel>() });
			packages.Setup(p => p.GetDevice("pkg")).Returns(Mock.Of<IPackageDeviceModel>(m => m.Features == new Dictionary<FeatureEnum, IPackageFeatureModel> { { FeatureEnum.FeatureMaster, Mock.Of<IPackageFeatureModel>(f => f.Available) } }));
			packages.Setup(p => p.GetDevice("old")).Returns(Mock.Of<IPackageDeviceModel>(m => m.Features == new Dictionary<FeatureEnum, IPackageFeatureModel> { { FeatureEnum.FeatureMaster, Mock.Of<IPackageFeatureModel>(f => !f.Available) } }));
			var service = container.Resolve<IFeatureMasterDeviceService>();

			Assert.False(service.MustBeNewFeatureMaster(remaining));
			Assert.False(service.MustBeNewFeatureMaster(unsupported));
			service.SetProjectFeatureMasterDevice(new[] { removed }, repository.Object);

			Assert.True(first.Object.IsFeatureMaster);
			repository.Verify(r => r.Update(first.Object), Times.Once);
		}

		[Fact]
		public void DeviceChannels_LeaveOutHiddenChannels_AndGiveACountedChannelOneModelEachWithItsDataPoints()
		{
			var builder = new ContainerBuilder();
			builder.RegisterType<Channels.ChannelService>().As<IChannelService>().SingleInstance();
			builder.RegisterType<Operations.DataPointOperations>().As<Interfaces.IDataPointOperations>().SingleInstance();
			var information = new Mock<IChannelInformationCreator>();
			builder.RegisterInstance(information.Object);
			builder.RegisterInstance<Func<IIdObject, IChannelInformation, IChannelModel>>((id, info) =>
			{
				var channel = new Mock<IChannelModel> { DefaultValue = DefaultValue.Mock };
				channel.Setup(c => c.Id).Returns(id);
				return channel.Object;
			});
			builder.RegisterInstance<Func<IIdObject, IDeviceDataPointModel>>(id => new Mock<IDeviceDataPointModel> { DefaultValue = DefaultValue.Mock }.Object);
			foreach (var type in new[] { typeof(Channels.ChannelService), typeof(Operations.DataPointOperations) }.SelectMany(t => t.GetConstructors().Single().GetParameters()).Select(p => p.ParameterType)
				.Where(t => t.IsInterface && !t.IsGenericType && t != typeof(IChannelInformationCreator) && t != typeof(Interfaces.IDataPointOperations)))
			{
				builder.RegisterInstance(((Mock)Activator.CreateInstance(typeof(Mock<>).MakeGenericType(type))).Object).As(type);
			}

			var counted = PackageChannel("Input {0}", ObvobexHintEnum.Show, 2, PackageDataPoint("Switch", null), PackageDataPoint("Spare", ObvobexHintEnum.notused));
			var hidden = PackageChannel("Service", ObvobexHintEnum.HiddenDelete, 1, PackageDataPoint("Reset", null));
			var subDevice = Mock.Of<ISubDeviceModel>(d => d.Id == new IdObject("devices/d/subdevices/s", "s"));

			builder.Build().Resolve<IChannelService>().CreateDeviceChannels(repository.Object, Mock.Of<IPackageSubDeviceModel>(p => p.Channels == new[] { hidden, counted }), subDevice);

			information.Verify(i => i.Create(counted, It.IsAny<HashSet<string>>(), 4, 1, "1"));
			information.Verify(i => i.Create(counted, It.IsAny<HashSet<string>>(), 5, 2, "2"));
			information.Verify(i => i.Create(hidden, It.IsAny<HashSet<string>>(), It.IsAny<int>(), It.IsAny<int>(), It.IsAny<string>()), Times.Never);
			repository.Verify(r => r.Create(It.IsAny<IChannelModel>()), Times.Exactly(2));
			repository.Verify(r => r.Create(It.IsAny<IDeviceDataPointModel>()), Times.Exactly(2));
		}

		/// <summary>
		/// Merging the user data read back from a device: a Sonos channel the user disabled on the device is disabled in the
		/// project too, and takes the device's name and its data points' switches.
		/// </summary>
		[Fact]
		public async Task ChannelMerge_TakesAChannelDisabledOnTheDeviceWithItsNameAndDataPoints()
		{
			var fromDevice = Mock.Of<IChannelModel>(c => c.Id == new IdObject("devices/d/channels/c", "c") && c.TypeUrn == "de.selsatia.schema.channels.Sonos.Audio"
				&& c.EntityName == "Kitchen" && !c.Enabled && c.Visible);
			var pointFromDevice = Mock.Of<IDeviceDataPointModel>(d => d.Id == new IdObject("devices/d/channels/c/datapoints/p", "p") && !d.Enabled);
			var inProject = new Mock<IChannelModel>();
			inProject.SetupAllProperties();
			inProject.Object.Enabled = true;
			var pointInProject = new Mock<IDeviceDataPointModel>();
			pointInProject.SetupAllProperties();
			pointInProject.Object.Id = pointFromDevice.Id;
			pointInProject.Object.Enabled = true;
			repository.Setup(r => r.GetCachedModelById<IChannelModel>("c")).Returns(inProject.Object);
			repository.Setup(r => r.GetChildren<IDeviceDataPointModel>(inProject.Object, QualifiedName.DeviceDataPoints)).Returns(new[] { pointInProject.Object });
			var userData = new Mock<IUserDataRepository>();
			userData.Setup(u => u.GetEntities<IChannelModel>()).ReturnsAsync(new[] { fromDevice });
			userData.Setup(u => u.GetEntities<IDeviceDataPointModel>()).ReturnsAsync(new[] { pointFromDevice });

			await new Channels.ChannelMerger().Execute(repository.Object, userData.Object, Device("D"));

			Assert.Equal(("Kitchen", false), (inProject.Object.EntityName, inProject.Object.Enabled));
			Assert.False(pointInProject.Object.Enabled);
			repository.Verify(r => r.Update(inProject.Object));
		}

		/// <summary>Project import from the firmware list: a device that holds no project is shown as such.</summary>
		[Fact]
		public async Task ProjectImport_ShowsTheReasonTheDeviceGaveNoProject()
		{
			var factory = new Mock<IImportedProjectFactory>();
			factory.Setup(f => f.CreateUnsuccessfulResult(It.IsAny<ImportedProjectStatus>())).Returns((ImportedProjectStatus s) => Mock.Of<IImportedProject>(p => p.ImportStatus == s));
			var model = new Mock<IFirmwareUpdateItemModel>().SetupProperty(m => m.Status);
			var service = new FirmwareUpdate.ProjectDeviceService(Mock.Of<Universal.Helper.IFileService>(), factory.Object, connections.Object, Mock.Of<IProjectImportService>());

			await service.ImportProject(_ => Mock.Of<IImportedProject>(p => p.ImportStatus == ImportedProjectStatus.NotFound), model.Object);

			Assert.Equal(new FirmwareUpdate.FirmwareUpdateStatus(ImportedProjectStatus.NotFound).ShortMessage, model.Object.Status.ShortMessage);
		}

		private static IPackageChannelModel PackageChannel(string name, ObvobexHintEnum hint, int count, params IPackageDataPointModel[] dataPoints)
		{
			return Mock.Of<IPackageChannelModel>(c => c.LogicalNameTemplate == name && c.ObvobexHint == hint && c.Count == count && c.Index == 4 && c.DataPoints == dataPoints);
		}

		private static IPackageDataPointModel PackageDataPoint(string name, ObvobexHintEnum? hint)
		{
			var dataPoint = new Mock<IPackageDataPointModel> { DefaultValue = DefaultValue.Mock };
			dataPoint.Setup(d => d.Name).Returns(name);
			dataPoint.Setup(d => d.ObvobexHint).Returns(hint);
			return dataPoint.Object;
		}
	}
}

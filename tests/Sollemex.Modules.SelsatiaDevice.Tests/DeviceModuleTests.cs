using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Autofac;
using Autofac.Features.Indexed;
using Moq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Components;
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
using Xunit;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Tests
{
	/// <summary>
	/// The device module's project check and device rules (area C) through the classes SelsatiaDeviceModuleRegistry
	/// registers, with Core's services mocked. The navigation, side bar, intercom list and import-from-bus view models and
	/// services watch their models with WPF's weak event managers, which Mono does not implement: they are not run here.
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
			RegisterModuleWithoutViews(builder, new SelsatiaDeviceModuleRegistry());
			var extractor = new Mock<IBuildingStructureExtractor>();
			extractor.Setup(e => e.GetNavigationRequestsToTargetWithRoot(It.IsAny<IIdObject>(), "ProjectCheck")).Returns(new INavigationRequest[0]);
			builder.RegisterInstance(extractor.Object);
			builder.RegisterInstance(new Prism.Events.EventAggregator()).As<Prism.Events.IEventAggregator>();
			foreach (var mock in new Mock[] { devices, connections, project, packages, credentials, new Mock<INavigationRequestCreator>(), new Mock<IDeviceCredentialsMacPasswordAndTypeProvider>(),
				new Mock<IComponentService>(), new Mock<IChannelRefService>(), new Mock<Universal.IDialogService>() })
			{
				builder.RegisterInstance(mock.Object).As(mock.GetType().GetGenericArguments()[0]);
			}

			container = builder.Build(Autofac.Builder.ContainerBuildOptions.IgnoreStartableComponents);
		}

		private static IPhysicalDeviceModel Device(string name, string type = "GIADEVKX01", string certificate = null, string packageId = null)
		{
			return Mock.Of<IPhysicalDeviceModel>(d => d.EntityName == name && d.DeviceId == name && d.Type == type && d.DeviceCredentialsContent == certificate
				&& d.PackageId == packageId && d.Id == new IdObject("http://localhost/devices/" + name));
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

			var messages = container.Resolve<IEnumerable<IValidator>>().OfType<ValidatorBase>()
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

			var validator = container.Resolve<IEnumerable<IValidator>>().OfType<Validator.PairedDevicesValidator>().Single();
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
			packages.Setup(p => p.GetDevice("old")).Returns(Mock.Of<IPackageDeviceModel>(m => m.Features == new Dictionary<FeatureEnum, IPackageFeatureModel>()));
			var service = container.Resolve<IFeatureMasterDeviceService>();

			Assert.False(service.MustBeNewFeatureMaster(remaining));
			Assert.False(service.MustBeNewFeatureMaster(unsupported));
			service.SetProjectFeatureMasterDevice(new[] { removed }, repository.Object);

			Assert.True(first.Object.IsFeatureMaster);
			repository.Verify(r => r.Update(first.Object), Times.Once);
		}

		/// <summary>
		/// Runs the registry's Load as Autofac does, leaving out the registrations Mono can't make: those of the
		/// WPF views (their types need PresentationFramework).
		/// </summary>
		private static void RegisterModuleWithoutViews(ContainerBuilder builder, Module module)
		{
			var inner = new ContainerBuilder();
			for (var attempt = 1; ; attempt++)
			{
				try
				{
					typeof(Module).GetMethod("Load", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(module, new object[] { inner });
					break;
				}
				catch (Exception e) when ((e.InnerException ?? e) is System.IO.FileNotFoundException && attempt < 10)
				{
					// Mono fails a compile of a method that names a view type once per such type; a later one goes through.
					inner = new ContainerBuilder();
				}
			}

			foreach (var deferred in (IEnumerable)typeof(ContainerBuilder).GetField("_configurationCallbacks", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(inner))
			{
				var callback = (Action<Autofac.Core.IComponentRegistry>)deferred.GetType().GetProperty("Callback").GetValue(deferred);
				builder.RegisterCallback(registry => { try { callback(registry); } catch (TypeLoadException) { } });
			}
		}
	}
}

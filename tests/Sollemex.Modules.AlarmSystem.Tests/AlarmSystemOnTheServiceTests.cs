using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml.Linq;
using Autofac;
using Autofac.Features.Indexed;
using Moq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Types;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;
using Selsatia.Sollemex.Modules.AlarmSystem.Model;
using Selsatia.Sollemex.Modules.AlarmSystem.Model.Channels;
using Selsatia.Sollemex.Modules.AlarmSystem.Model.Components;
using Selsatia.Sollemex.Modules.AlarmSystem.Model.Rules;
using Selsatia.Sollemex.Modules.AlarmSystem.Parser;
using Selsatia.Sollemex.Modules.AlarmSystem.Parser.Channels;
using Selsatia.Sollemex.Modules.AlarmSystem.Parser.Rules;
using Selsatia.Sollemex.Modules.AlarmSystem.Provider;
using Selsatia.Sollemex.Modules.AlarmSystem.Service;
using Selsatia.Sollemex.Modules.AlarmSystem.ViewModel;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Interfaces.Core;
using Selsatia.Sollemex.Universal.Types;
using Sollemex.Tests.Shared;
using Xunit;

using RemoteAlarmTargetType = Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Types.RemoteAlarmTargetType;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Tests
{
	/// <summary>
	/// The alarm module's jobs on a project of the configuration service that the host manager starts on this machine, made
	/// with Core's and the alarm module's required entities: each writes through the module's own classes and is read back
	/// through a fresh container (a new client cache).
	/// </summary>
	[Collection("ConfigurationService")]
	public class AlarmSystemOnTheServiceTests
	{
		/// <summary>
		/// A new alarm system device gets its CMS rule as AdditionalCreateDeviceOperationAlarmSystem makes it (in the device
		/// creation's repository): the rule, its targets and its primary and alternative targets are read back as the rules
		/// editor reads them. (The editor's own writes, which follow the client's typed collections, name WPF's ListCollectionView.)
		/// </summary>
		[Fact]
		public void TheCmsRuleAndItsTargetsAreSavedBelowTheAlarmSubDevice()
		{
			var (settings, projectId) = NewProject("alarmrules");
			var subDevice = AlarmSubDevice(Build(settings), projectId);
			// The rule service reads the present rules into a typed collection that follows its client's cache (under Mono its change
			// events name ListCollectionView): the device creation's repository is another client's.
			using (var repository = Build(settings).Resolve<IRepositoryFactory>().CreateRepository())
			{
				Build(settings).Resolve<IRemoteAlarmRuleService>().CreateCmsRule(repository, subDevice);
				repository.SaveChanges();
			}

			var rules = Build(settings).Resolve<IRemoteAlarmRuleService>();
			var cms = rules.GetRules(subDevice).Single();
			Assert.Equal(RemoteAlarmRuleTypeEnum.Cms, cms.RemoteAlarmRuleType);
			var targets = rules.GetRuleTargets(cms);
			Assert.Equal(new[] { RemoteAlarmTargetType.CmsIp, RemoteAlarmTargetType.CmsGsm, RemoteAlarmTargetType.CmsNoAlternative }.OrderBy(t => t).ToArray(),
				targets.Select(t => t.TargetType).OrderBy(t => t).ToArray());
			// The rule's primary and alternative target, as the service holds them (GetAssociatedTargets' collections observe through
			// WPF's weak events).
			Assert.Equal(targets.Single(t => t.TargetType == RemoteAlarmTargetType.CmsIp).Id.Id, Associated(settings, cms, QualifiedName.AlarmSystemRule2TargetsAssociationCollection));
			Assert.Equal(targets.Single(t => t.TargetType == RemoteAlarmTargetType.CmsNoAlternative).Id.Id, Associated(settings, cms, QualifiedName.AlarmSystemRule2AlternativeTargetsAssociationCollection));
		}

		/// <summary>
		/// The alert settings' security area switches (AlertSettingsViewModel.ChangeSecurityArea) associate the alarm sub device with
		/// the project's security areas under each alarm's name; the service holds each under its own.
		/// </summary>
		[Fact]
		public void AlertSettingsAssociateTheAlarmSubDeviceWithSecurityAreasPerAlarm()
		{
			var (settings, projectId) = NewProject("alarmareas");
			var subDevice = AlarmSubDevice(Build(settings), projectId);
			var container = Build(settings);
			var project = container.Resolve<IObjectCacheFacade>().GetModelCollection("projects").OfType<IProjectModel>().Single(p => p.Id.Id == projectId);
			var areas = container.Resolve<IZoneService>(TypedParameter.From(Mock.Of<ICurrentProjectProvider>(p => p.IsProjectOpen() && p.GetCurrentOpenedProject() == project)))
				.GetAllZones<ISecurityAreaModel>().OrderBy(a => a.SmartIndex).ToArray();
			// Made as its constructor makes it, less the observers (WPF's weak events) and the lookup of the present associations, which
			// observes through them too: the sub device has none yet.
			var alertSettings = (AlertSettingsViewModel)FormatterServices.GetUninitializedObject(typeof(AlertSettingsViewModel));
			typeof(Universal.Mvvm.ValidatableBindableBase).GetConstructor(Type.EmptyTypes).Invoke(alertSettings, null);
			typeof(AlertSettingsViewModel).GetField("repositoryFactory", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(alertSettings, container.Resolve<IRepositoryFactory>());
			typeof(AlertSettingsViewModel).GetField("zoneService", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(alertSettings, Mock.Of<IZoneService>(z =>
				z.GetAssociatedZonesByName<ISecurityAreaModel>(It.IsAny<IServiceObject>(), It.IsAny<QualifiedName>()) == new SelsatiaObservableCollection<ISecurityAreaModel>()));
			typeof(AlertSettingsViewModel).GetProperty("Model").SetValue(alertSettings, subDevice);
			var change = typeof(AlertSettingsViewModel).GetMethod("ChangeSecurityArea", BindingFlags.NonPublic | BindingFlags.Instance);

			change.Invoke(alertSettings, new object[] { areas[0], QualifiedName.VitalAlarmSecurityAreas });
			change.Invoke(alertSettings, new object[] { areas[1], QualifiedName.FireAlarmSecurityAreas });

			Assert.Equal(areas[0].Id.Id, Associated(settings, subDevice, QualifiedName.VitalAlarmSecurityAreas));
			Assert.Equal(areas[1].Id.Id, Associated(settings, subDevice, QualifiedName.FireAlarmSecurityAreas));
		}

		/// <summary>
		/// The commissioning's alarm plug-in (AlarmSystemCommissioningPlugIn.GenerateData, in the commissioning's repository, which
		/// the commissioning then saves) stores the control unit's configuration file and the table of contents that names it below
		/// the alarm application; a second commissioning rewrites that file and the hash the table of contents holds for it. The
		/// control unit configuration itself is a stand-in here.
		/// </summary>
		[Fact]
		public void CommissioningStoresTheAlarmConfigurationFileAndItsTableOfContents()
		{
			var (settings, projectId) = NewProject("alarmfiles");
			var subDevice = AlarmSubDevice(Build(settings), projectId);
			foreach (var configuration in new[] { "control unit", "control unit again" })
			{
				using (var repository = Build(settings).Resolve<IRepositoryFactory>().CreateRepository())
				{
					var project = repository.GetById<IProjectModel>(new IdObject("projects/$" + projectId, projectId));
					var device = repository.GetById<IPhysicalDeviceModel>(subDevice.Id.GetParentIdObject());
					var plugIn = new AlarmSystemCommissioningPlugIn(Mock.Of<ICurrentProjectProvider>(p => p.GetCurrentOpenedProject() == project), Mock.Of<IDevicesCollectionProvider>(),
						Mock.Of<IMcuConfigurationService>(m => m.Serialize(device) == new XDocument(new XElement("Configuration", configuration))));
					Assert.Null(plugIn.GenerateData(device, repository).Exception);
					repository.SaveChanges();
				}
			}

			using (var repository = Build(settings).Resolve<IRepositoryFactory>().CreateRepository())
			{
				var application = repository.GetCollection<IApplicationModel>($"projects/${projectId}/applications").Single(a => a.Type == ApplicationType.Alarm);
				var file = repository.GetChildCollection<FileModel>(application, QualifiedName.AlarmConfigFiles).Single();
				var content = new System.IO.MemoryStream();
				repository.GetFileStream(file.Id.UriString).CopyTo(content);
				Assert.Contains("control unit again", System.Text.Encoding.UTF8.GetString(content.ToArray()));
				var tableOfContents = repository.GetChildCollection<FileModel>(application, QualifiedName.AlarmRoots).Single();
				using (var reader = new System.IO.StreamReader(repository.GetFileStream(tableOfContents.Id.UriString)))
				{
					var entry = new Universal.Json.JsonParser<TableOfContent>().Parse(reader.ReadToEnd()).Entries.Single();
					Assert.Equal("alarmconfigfiles/$" + file.Id.Id, entry.As2ConfigurationUrl);
					Assert.Equal(Universal.Extensions.ByteArrayExtensions.GenerateHash(content.ToArray()), entry.Hash);
				}
			}
		}

		/// <summary>
		/// An alarm component placed in the building (Core's AlarmComponentService.Create, with the alarm module's component factory and
		/// parsers) is stored below the alarm sub device and associated with its location from both ends, with the channel that the
		/// device module's channel service has the alarm channel factory make from the package component. The localization is a mock.
		/// </summary>
		[Fact]
		public void AnAlarmComponentInTheBuildingIsStoredBelowTheSubDeviceAndAssociatedWithItsLocation()
		{
			var (settings, projectId) = NewProject("alarmcomponents");
			var subDevice = AlarmSubDevice(Build(settings), projectId);
			var container = Build(settings, projectId);
			var location = container.Resolve<IObjectCacheFacade>().GetModelCollection($"projects/${projectId}/location").OfType<ILocationModel>().Single();
			var channel = Mock.Of<IPackageChannelModel>(c => c.TypeUrn == "de.selsatia.schema.channels.Alarm.Wireless.DoorWindowContact" && c.Name == "Contact" && c.LogicalNameTemplate == "Contact{0}");
			var package = Mock.Of<IPackageAlarmComponentModel>(c => c.TypeUrn == AlarmSystemTypeUrns.WirelessDoorWindowContact && c.Name == "Door contact" && c.LogicalNameTemplate == "DoorContact{0}"
				&& c.Channels == new[] { channel });

			// Create reads the sub device's components into a typed collection of its client, which then follows the save: under Mono
			// that replay names WPF's ListCollectionView, after the service has taken the batch.
			var failure = Record.Exception(() => container.Resolve<IAlarmComponentService>().Create(package, subDevice, location, null, null, null));
			Assert.True(failure == null || failure is System.IO.FileNotFoundException && failure.Message.Contains("PresentationFramework"), failure?.ToString());

			var stored = Build(settings, projectId).Resolve<IAlarmComponentService>().GetComponents(subDevice).Single();
			Assert.IsType<DoorWindowContactWirelessComponentModel>(stored);
			Assert.Equal("Door contact", stored.EntityName);
			Assert.Equal(stored.Id.Id, Associated(settings, location, QualifiedName.AlarmComponent));
			Assert.Equal(location.Id.Id, Associated(settings, stored, QualifiedName.AlarmComponent));
			Assert.Equal("Contact", Assert.IsType<DoorWindowContactWirelessChannelModel>(Build(settings, projectId).Resolve<IAlarmComponentService>().GetChannels(stored).Single()).EntityName);
		}

		/// <summary>
		/// The id of the one entity the service associates with the end under that name.
		/// </summary>
		private static string Associated(ISettingsModel settings, IServiceObject end, QualifiedName association) =>
			Build(settings).Resolve<ICurrentSelectedServiceProvider>().Read(IdObject.GetChildCollectionUri(end.Id.UriString, association)).DataResponse
				.Descendants(XmlNamespace.Configuration + "End").Select(e => (string)e.Attribute("uid")).Single(uid => uid != end.Id.Id);

		private static (ISettingsModel, string) NewProject(string folder)
		{
			Core.Ui.Tests.HostManagerOnThisMachine.Start(folder);
			var settings = new Mock<ISettingsModel>().SetupAllProperties();
			settings.Object.UserName = "test";
			return (settings.Object, ProjectOnTheService.Create(Build(settings.Object), settings.Object, withCore: true));
		}

		/// <summary>
		/// An alarm system device with its sub device, made as the device creation makes them (052 DeviceOperationBase: the
		/// physical device through the model creator below the system's settings, the sub device by its system type below it).
		/// </summary>
		private static IAlarmSystemSubDeviceModel AlarmSubDevice(IContainer container, string projectId)
		{
			using (var repository = container.Resolve<IRepositoryFactory>().CreateRepository())
			{
				var systemSettings = container.Resolve<IObjectCacheFacade>().GetModelCollection($"projects/${projectId}/projectparts").OfType<IAlarmSystemSettingsModel>().Single();
				var device = container.Resolve<IModelCreator>().Create<IPhysicalDeviceModel>(repository, systemSettings.Id, QualifiedNames.AssociationSystemsettingsToDevice,
					d => d.EntityName = d.LogicalName = "Alarm", d => d.SystemType = SystemTypeEnum.Alarm, d => d.FirmwareVersion = new Version(4, 4, 0));
				var subDevice = container.Resolve<IIndex<SystemTypeEnum, Func<IIdObject, ISubDeviceModel>>>()[SystemTypeEnum.Alarm](IdObject.CreateNewId(device.Id.UriString, QualifiedName.SubDevices));
				subDevice.EntityName = subDevice.LogicalName = "Alarm";
				subDevice.SystemType = SystemTypeEnum.Alarm;
				repository.Create(subDevice);
				repository.SaveChanges();
				return (IAlarmSystemSubDeviceModel)subDevice;
			}
		}

		/// <summary>
		/// The client and Core as the program registers them with the alarm module's registrations that these jobs use, replayed
		/// as AlarmSystemModuleRegistry makes them (its Load and RegisterRemoteAlarmRules name WPF views); an open project.
		/// </summary>
		private static IContainer Build(ISettingsModel settings, string componentsOfProject = null)
		{
			var builder = ProjectOnTheService.ClientAndCore(settings);
			ReplayedRegistrations.AlarmSystemAndKnxProjectPart(builder);
			builder.RegisterInstance(Mock.Of<ICurrentProjectProvider>(p => p.IsProjectOpen()));
			// The device module's product information (SelsatiaDeviceModuleRegistry), which a read device asks for.
			builder.RegisterInstance(Mock.Of<IProductInformationService>());
			// The device module's packages and features (SelsatiaDeviceModuleRegistry): the alarm device's package has a GSM module.
			builder.RegisterInstance(Mock.Of<IProjectDevicePackageCollection>(c => c[It.IsAny<string>()] == Mock.Of<IPackageDeviceModel>()));
			builder.RegisterInstance(Mock.Of<ILocalDevicePackageCollection>());
			builder.RegisterInstance(Mock.Of<IFeatureService>(f => f.IsFeatureAvailable(It.IsAny<IPackageData>(), FeatureEnum.AlarmGsmModuleSupport) == System.Threading.Tasks.Task.FromResult(true)));
			// Core.Ui's parameter types (CoreUiModuleRegistry), which a sub device's parameter sets are made of.
			RegistryWithoutViews.RegisterModuleWithoutViews(builder, new Core.Ui.CoreUiModuleRegistry(), "LoadParameterTypes");
			builder.RegisterType<AlarmSystemSubDeviceModel>().As<IAlarmSystemSubDeviceModel>().Keyed<ISubDeviceModel>(SystemTypeEnum.Alarm);
			builder.RegisterType<AlarmSystemSubDeviceModelParser>().As<IEntityParser>().WithMetadata<ParserMetaData>(m => m.For(s => s.Category, EntityType.Device))
				.WithMetadata<ParserMetaData>(m => m.For(s => s.Model, typeof(AlarmSystemSubDeviceModel)));
			builder.RegisterType<RemoteAlarmRuleService>().As<IRemoteAlarmRuleService>();
			builder.RegisterType<RemoteAlarmCustomRuleModelParser>().As<IEntityParser>().WithMetadata<ParserMetaData>(m => m.For(s => s.Category, EntityType.AlarmSystemRule))
				.WithMetadata<ParserMetaData>(m => m.For(s => s.Model, typeof(RemoteAlarmCustomRuleModel)));
			builder.RegisterType<RemoteAlarmCmsRuleModelParser>().As<IEntityParser>().WithMetadata<ParserMetaData>(m => m.For(s => s.Category, EntityType.AlarmSystemRule))
				.WithMetadata<ParserMetaData>(m => m.For(s => s.Model, typeof(RemoteAlarmCmsRuleModel)));
			builder.RegisterType<RemoteAlarmRuleTargetSmsModelParser>().As<IEntityParser>().WithMetadata<ParserMetaData>(m => m.For(s => s.Category, EntityType.AlarmSystemRuleTarget)).WithMetadata<ParserMetaData>(m => m.For(s => s.Model, typeof(RemoteAlarmRuleTargetSmsModel)));
			builder.RegisterType<RemoteAlarmRuleTargetVoiceModelParser>().As<IEntityParser>().WithMetadata<ParserMetaData>(m => m.For(s => s.Category, EntityType.AlarmSystemRuleTarget)).WithMetadata<ParserMetaData>(m => m.For(s => s.Model, typeof(RemoteAlarmRuleTargetVoiceModel)));
			builder.RegisterType<RemoteAlarmRuleTargetIpModelParser>().As<IEntityParser>().WithMetadata<ParserMetaData>(m => m.For(s => s.Category, EntityType.AlarmSystemRuleTarget)).WithMetadata<ParserMetaData>(m => m.For(s => s.Model, typeof(RemoteAlarmRuleTargetIpModel)));
			builder.RegisterType<RemoteAlarmRuleTargetPstnModelParser>().As<IEntityParser>().WithMetadata<ParserMetaData>(m => m.For(s => s.Category, EntityType.AlarmSystemRuleTarget)).WithMetadata<ParserMetaData>(m => m.For(s => s.Model, typeof(RemoteAlarmRuleTargetPstnModel)));
			builder.RegisterType<RemoteAlarmRuleTargetGsmModelParser>().As<IEntityParser>().WithMetadata<ParserMetaData>(m => m.For(s => s.Category, EntityType.AlarmSystemRuleTarget)).WithMetadata<ParserMetaData>(m => m.For(s => s.Model, typeof(RemoteAlarmRuleTargetGsmModel)));
			builder.RegisterType<RemoteAlarmRuleTargetNoAlternativeModelParser>().As<IEntityParser>().WithMetadata<ParserMetaData>(m => m.For(s => s.Category, EntityType.AlarmSystemRuleTarget)).WithMetadata<ParserMetaData>(m => m.For(s => s.Model, typeof(RemoteAlarmRuleTargetNoAlternativeModel)));
			if (componentsOfProject != null)
			{
				// The registry's component models and parsers (RegisterComponentModels), its component and channel factories and the door
				// contact's channel model and parser; the device module's channel service (SelsatiaDeviceModuleRegistry, its data point and
				// parameter services mocks) and localization; the project's alarm system settings as the open project gives them.
				typeof(AlarmSystemModuleRegistry).GetMethod("RegisterComponentModels", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(new AlarmSystemModuleRegistry(), new object[] { builder });
				builder.RegisterType<AlarmComponentModelFactory>().As<IAlarmComponentModelFactory>();
				builder.RegisterType<AlarmSystemChannelModelFactory>().As<IChannelModelFactory>();
				builder.RegisterType<DoorWindowContactWirelessChannelModel>().As<IDoorWindowContactWirelessChannelModel>().Keyed<IChannelModel>("de.selsatia.schema.channels.Alarm.Wireless.DoorWindowContact");
				builder.RegisterType<DoorWindowContactWirelessChannelModelParser>().As<IEntityParser>().WithMetadata<ParserMetaData>(m => m.For(s => s.Category, EntityType.Channel))
					.WithMetadata<ParserMetaData>(m => m.For(s => s.Model, typeof(DoorWindowContactWirelessChannelModel)));
				builder.RegisterType<SelsatiaDevice.Channels.ChannelService>().As<IChannelService>().SingleInstance();
				builder.RegisterInstance(Mock.Of<IDataPointOperations>());
				builder.RegisterInstance(Mock.Of<IParameterDependencyService>());
				builder.RegisterInstance(Mock.Of<IParameterSetsModelFactory>());
				builder.RegisterInstance(Mock.Of<IChannelInformationCreator>());
				builder.RegisterInstance(Mock.Of<ILocalizationService>());
				builder.Register(c => Mock.Of<ICurrentProjectProvider>(p => p.IsProjectOpen() && p.GetSystemSettings<IAlarmSystemSettingsModel>() ==
					c.Resolve<IObjectCacheFacade>().GetModelCollection($"projects/${componentsOfProject}/projectparts").OfType<IAlarmSystemSettingsModel>().Single())).SingleInstance();
			}

			return builder.Build(Autofac.Builder.ContainerBuildOptions.IgnoreStartableComponents);
		}
	}
}

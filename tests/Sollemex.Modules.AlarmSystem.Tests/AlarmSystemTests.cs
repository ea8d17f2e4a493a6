using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Autofac;
using Autofac.Core;
using Selsatia.Sollemex.Modules.AlarmSystem.Parser;
using Selsatia.Sollemex.Modules.AlarmSystem.ViewModel;
using Selsatia.Sollemex.Modules.AlarmSystem.ViewModel.Rules;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Universal.Types;
using Moq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings.ViewModels;
using Selsatia.Sollemex.Core.Contracts.User;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Types;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces.Parser;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces.Reports;
using Selsatia.Sollemex.Modules.AlarmSystem.Parser.Components;
using Selsatia.Sollemex.Modules.AlarmSystem.Reports;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Infrastructure;
using Xunit;
using static Sollemex.Tests.Shared.UndispatchedValidator;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Tests
{
	/// <summary>
	/// The alarm system module (020) through the classes AlarmSystemModuleRegistry registers, with Core's services mocked.
	/// The registry's WPF views and the view models that observe with WPF's weak event managers don't load under Mono.
	/// </summary>
	public class AlarmSystemTests
	{
		private readonly Mock<INavigationRequestPerformer> navigation = new Mock<INavigationRequestPerformer>();
		private readonly Mock<IDevicesCollectionProvider> devices = new Mock<IDevicesCollectionProvider>();
		private readonly Mock<IRemoteAlarmRuleService> rules = new Mock<IRemoteAlarmRuleService>();
		private readonly Mock<IAlarmSystemSettingsService> settings = new Mock<IAlarmSystemSettingsService>();
		private readonly Mock<IInstallerInformationModel> installer = new Mock<IInstallerInformationModel>();
		private readonly Mock<IAlarmComponentService> components = new Mock<IAlarmComponentService>();
		private readonly Mock<ISecurityAreaService> securityAreas = new Mock<ISecurityAreaService>();
		private readonly List<IDialogBase> dialogs = new List<IDialogBase>();
		private readonly IContainer container;

		public AlarmSystemTests()
		{
			var builder = new ContainerBuilder();
			RegisterWithoutViews(builder);
			builder.RegisterType<XmlInterpreter>().As<IXmlInterpreter>();
			builder.Register(c => { var dialog = new Mock<IDialogBase>(); dialogs.Add(dialog.Object); return dialog.Object; });
			foreach (var mock in new Mock[] { navigation, devices, rules, settings, installer, components, securityAreas, new Mock<INavigationRequestCreator>(), new Mock<Core.Contracts.Buildings.IBuildingStructureExtractor>(), new Mock<IPropertyObserverFactory>(), new Mock<ICurrentProjectProvider>(), new Mock<INavigationService>(), new Mock<ITemplateFetcher>() })
			{
				builder.RegisterInstance(mock.Object).As(mock.GetType().GetGenericArguments()[0]);
			}

			container = builder.Build();
		}

		[Fact]
		public void TilesOpenTheAlarmContainerAndTheSecurityAreasView()
		{
			var alarmTile = container.Resolve<IAlarmSystemTileViewModel>();
			alarmTile.OpenCommand.Execute(null);
			container.Resolve<ISecurityAreasTileViewModel>().OpenCommand.Execute(null);

			Assert.False(alarmTile.IsEnabled);
			navigation.Verify(n => n.PerformNavigationWithParameters(ViewNames.AlarmSystemContainer, "MiddleRegion", null, false, It.Is<IDictionary<string, string>>(p => p["context"] == NavigationContextTags.Alarm)));
			navigation.Verify(n => n.PerformNavigation(ViewNames.ConfigureSecurityView, "MiddleRegion", null, false));
		}

		[Fact]
		public void RuleTargetsAreMadeByTheirTypeAndSaveOnlyValidPhoneNumbers()
		{
			var rule = Mock.Of<IRemoteAlarmRuleModelBase>();
			var target = new Mock<IRemoteAlarmRuleTargetSmsModel>();
			target.SetupAllProperties();
			target.Object.TargetType = RemoteAlarmTargetType.GsmSms;
			target.Object.PhoneNumber = "+49170";
			rules.Setup(r => r.GetAssociatedTargets(rule, QualifiedName.AlarmSystemRule2TargetsAssociationCollection)).Returns(new SelsatiaObservableCollection<IRemoteAlarmRuleTargetModel>(new[] { target.Object }));

			var viewModel = (IRemoteAlarmRuleTargetSmsViewModel)container.Resolve<IRemoteAlarmRuleTargetViewModelFactory>().CreateViewModel(target.Object, rule, new[] { QualifiedName.AlarmSystemRule2TargetsAssociationCollection });
			viewModel.PhoneNumber = "0170 12ab";
			Assert.False(viewModel.ValidateUpdatable());
			viewModel.UpdateModel();
			viewModel.PhoneNumber = "+49171";
			viewModel.UpdateModel();

			Assert.True(viewModel.IsChecked);
			Assert.Equal("+49171", target.Object.PhoneNumber);
			rules.Verify(r => r.UpdateRuleTarget(target.Object), Times.Once);
		}

		[Fact]
		public void InstallerTestResultIsReadPerComponentAndOtherContentIsRefused()
		{
			var parser = container.Resolve<IDiagnosticResultParser>();
			const string content = "{\"TimeStamp\":\"2026-12-01T10:00:00\",\"TestMode\":\"Repeater\",\"Components\":[{\"ComponentId\":\"A1\",\"SignalQuality\":4,\"EventCount\":2}]}";

			var result = parser.Parse(content);

			Assert.True(parser.CanParse(content));
			Assert.False(parser.CanParse("0"));
			Assert.False(parser.CanParse("not json"));
			Assert.Equal(Enumerations.DiagnosticTestMode.Repeater, result.TestMode);
			Assert.Equal(new DateTime(2026, 12, 1, 10, 0, 0), result.TimeStamp);
			Assert.Equal(("A1", 4, 2), result.Components.Select(c => (c.ComponentId, c.SignalQuality, c.EventCount)).Single());
		}

		[Fact]
		public void ComponentParserClaimsOnlyItsTypeUrnAndReadsTheComponentFields()
		{
			var parser = Registered<DoorLockWirelessComponentModelParser>();
			XNamespace ns = XmlNamespace.Configuration;
			var content = new XElement(ns + "Content", new XElement(ns + "EntityName", "Front door"), new XElement(ns + "TypeUrn", AlarmSystemTypeUrns.WirelessDoorLock),
				new XElement(ns + "HardwareId", "0815"), new XElement(ns + "Enabled", "false"), new XElement(ns + "Visible", "true"));

			var model = (IAlarmComponentModel)parser.Create(new SimpleSyndicationItem { Id = Mock.Of<IIdObject>(), Content = content });

			Assert.True(parser.CanExecute(content));
			Assert.False(parser.CanExecute(new XElement(ns + "Content", new XElement(ns + "TypeUrn", AlarmSystemTypeUrns.WirelessKeypad))));
			Assert.Equal(("Front door", "0815", false, true), (model.EntityName, model.HardwareId, model.Enabled, model.Visible));
		}

		[Fact]
		public void KeypadTextsAreReportedWhenLongerThanTheKeypadStoresInUtf8Bytes()
		{
			devices.Setup(d => d.GetPhysicalDeviceBy(It.IsAny<Predicate<IPhysicalDeviceModel>>())).Returns(Mock.Of<IPhysicalDeviceModel>(d => d.SystemType == SystemTypeEnum.Alarm));
			installer.Setup(i => i.CompanyName).Returns("Sixteen chars ok");
			var fits = Undispatched(Registered<ValidatorBase>("MyProfileCompanyNameLengthValidator"));
			fits.Validate();
			installer.Setup(i => i.CompanyName).Returns("Sixteen chars ök");
			var truncated = Undispatched(Registered<ValidatorBase>("MyProfileCompanyNameLengthValidator"));
			truncated.Validate();

			Assert.Empty(fits.Messages);
			Assert.Equal(ErrorLevel.Info, truncated.Messages.Single().Level);
		}

		[Fact]
		public void InevitableAreasTakeOneBlockLockKeypadAndOtherAreasNone()
		{
			var inevitable = Mock.Of<ISecurityAreaModel>(a => a.Inevitability == true && a.EntityName == "Area 1");
			var plain = Mock.Of<ISecurityAreaModel>(a => a.EntityName == "Area 2");
			var subDevice = Mock.Of<IAlarmSystemSubDeviceModel>();
			var alarmDevice = Mock.Of<IPhysicalDeviceModel>(d => d.SystemType == SystemTypeEnum.Alarm);
			devices.Setup(d => d.GetPhysicalDeviceBy(It.IsAny<Predicate<IPhysicalDeviceModel>>())).Returns(alarmDevice);
			devices.Setup(d => d.GetSubDevices<IAlarmSystemSubDeviceModel>(alarmDevice, null)).Returns(new[] { subDevice });
			var keypads = new[] { inevitable, inevitable, plain }.Select(area =>
			{
				var keypad = Mock.Of<IAlarmComponentModel>(k => k.TypeUrn == AlarmSystemTypeUrns.WirelessKeypad);
				var channel = new Model.Channels.KeypadWirelessChannelModel(Mock.Of<IIdObject>(), new Core.Contracts.Channel.ChannelInformation(), () => null) { DoorModuleMode = DoorModuleModeType.BlockLock };
				components.Setup(c => c.GetComponentPropertyStoreChannel(keypad)).Returns(channel);
				securityAreas.Setup(s => s.GetAssociatedZonesByItsLocation<ISecurityAreaModel>(keypad)).Returns(new SelsatiaObservableCollection<ISecurityAreaModel>(new[] { area }));
				return keypad;
			}).ToList();
			components.Setup(c => c.GetComponents(subDevice, null)).Returns(new SelsatiaObservableCollection<IAlarmComponentModel>(keypads));
			securityAreas.Setup(s => s.GetAllZones<ISecurityAreaModel>()).Returns(new SelsatiaObservableCollection<ISecurityAreaModel>(new[] { inevitable, plain }));
			var validator = Undispatched(Registered<ValidatorBase>("InevitabilityValidator"));

			validator.Validate();

			Assert.Equal(2, validator.Messages.Count(m => m.Level == ErrorLevel.Error));
			Assert.Contains(validator.Messages, m => m.Text.Contains("Area 1"));
			Assert.Contains(validator.Messages, m => m.Text.Contains("Area 2"));
		}

		[Fact]
		public void UsersCanNotBeAddedToACommissionedAlarmSystem()
		{
			var alarmDevice = new Mock<IPhysicalDeviceModel>();
			alarmDevice.Setup(d => d.SystemType).Returns(SystemTypeEnum.Alarm);
			devices.Setup(d => d.GetAllPhysicalDevices()).Returns(new SelsatiaObservableCollection<IPhysicalDeviceModel>(new[] { alarmDevice.Object }));
			var actor = Registered<AlarmUserManagementActor>();

			Assert.True(actor.RequestAddUser());
			Assert.Empty(dialogs);

			alarmDevice.Setup(d => d.CommissioningState).Returns(CommissioningStateType.Commissioned);
			Assert.False(actor.RequestAddUser());
			Mock.Get(dialogs.Single()).Verify(d => d.Show());
		}

		[Fact]
		public void ChapterLayoutFollowsTheKindOfItsItems()
		{
			var content = AlarmSystemReportService.GetReportSource(new object[] { Mock.Of<IAlarmSystemChapterContentDataSource>() }, "Setting", "Value");
			var subChapters = AlarmSystemReportService.GetReportSource(new object[] { Mock.Of<IAlarmSystemSubChapterDataSource>() }, null, null);

			Assert.IsType<AlarmSystemDefaultReport>(((Telerik.Reporting.InstanceReportSource)content).ReportDocument);
			Assert.Equal("Setting", ((Telerik.Reporting.Report)((Telerik.Reporting.InstanceReportSource)content).ReportDocument).ReportParameters["LeftHeader"].Value);
			Assert.IsType<AlarmSystemSubGroupReport>(((Telerik.Reporting.InstanceReportSource)subChapters).ReportDocument);
			Assert.Null(AlarmSystemReportService.GetReportSource(new object[] { Mock.Of<IAlarmSystemChapterContentDataSource>(), Mock.Of<IAlarmSystemSubChapterDataSource>() }, null, null));
		}

		/// <summary>
		/// Pasting alarm components asks every registered restriction service (AlarmComponentCopyRestrictionService): a supported
		/// component whose type the shipped component pool gives no slots of its own fits beside the present ones, and a type the
		/// module does not support is refused.
		/// </summary>
		[Fact]
		public void ASupportedComponentFitsBesideThePresentOnesAndAnUnsupportedTypeIsRefused()
		{
			var restrictions = container.Resolve<IEnumerable<IAlarmComponentRestrictionService>>().ToList();
			var present = new List<string> { AlarmSystemTypeUrns.WirelessKeypad, AlarmSystemTypeUrns.WirelessSirenIndoor };

			var doorContact = restrictions.Select(r => r.CanAdd(AlarmSystemTypeUrns.WirelessDoorWindowContact, present, 1)).ToList();
			var unsupported = restrictions.Select(r => r.CanAdd("de.selsatia.schema.components.Alarm.Wireless.Unknown", present, 1)).ToList();

			Assert.Equal(2, doorContact.Count);
			Assert.All(doorContact, result => Assert.True(result.RestrictionOk, result.RestrictionErrorMessage));
			Assert.Contains(unsupported, result => !result.RestrictionOk);
		}

		/// <summary>
		/// The one class of the given type (or type name) the registry registers, made without resolving the other
		/// implementations of its service.
		/// </summary>
		private T Registered<T>(string typeName = null)
		{
			var registration = container.ComponentRegistry.Registrations.Single(r => typeName == null ? r.Activator.LimitType == typeof(T) : r.Activator.LimitType.Name == typeName);
			return (T)container.ResolveComponent(registration, Enumerable.Empty<Parameter>());
		}

		/// <summary>
		/// The registrations of the classes under test as AlarmSystemModuleRegistry makes them. Its Load can't run under Mono:
		/// it names WPF types (the dialog is registered as a System.Windows.Window), which Mono fails to load on every try.
		/// Its groups without views (the component parsers) are run as they are.
		/// </summary>
		private static void RegisterWithoutViews(ContainerBuilder builder)
		{
			var registry = new AlarmSystemModuleRegistry();
			typeof(AlarmSystemModuleRegistry).GetMethod("RegisterComponentModels", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(registry, new object[] { builder });
			builder.RegisterType<AlarmSystemTileViewModel>().As<IAlarmSystemTileViewModel>().As<IQuickNavigationItemViewModel>();
			builder.RegisterType<SecurityAreasTileViewModel>().As<ISecurityAreasTileViewModel>();
			builder.RegisterType<RemoteAlarmRuleTargetSmsViewModel>().Keyed<IRemoteAlarmRuleTargetViewModel>(RemoteAlarmTargetType.GsmSms);
			builder.RegisterType<RemoteAlarmRuleTargetViewModelFactory>().As<IRemoteAlarmRuleTargetViewModelFactory>();
			builder.RegisterType<DiagnosticResultParser>().As<IDiagnosticResultParser>();
			builder.RegisterType<AlarmUserManagementActor>().As<IUserManagementActor>();
			builder.RegisterType(typeof(AlarmSystemModuleRegistry).Assembly.GetType("Selsatia.Sollemex.Modules.AlarmSystem.Validator.MyProfileCompanyNameLengthValidator")).As<IValidator>();
			builder.RegisterType<Validator.InevitabilityValidator>().As<IValidator>();
			builder.RegisterType<Provider.AlarmComponentRestrictionService>().As<IAlarmComponentRestrictionService>();
			builder.RegisterType<Provider.ObsoleteAlarmComponentRestrictionService>().As<IAlarmComponentRestrictionService>().SingleInstance();
			builder.RegisterType<AlarmSystemComponentPoolParser>().As<IAlarmSystemComponentPoolParser>().SingleInstance();
		}
	}
}

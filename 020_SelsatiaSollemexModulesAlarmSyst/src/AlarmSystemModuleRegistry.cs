/*
 * Registers the alarm system module's types with an Autofac container, covering settings, tiles
 * and views, validators, entity parsers, channel and component models, remote alarm rules,
 * configuration services and report services. Load runs when the module is added to a
 * ContainerBuilder and only records registrations; the change-log localizer is the one object
 * built here, and every other type is created later when the container resolves it. Most parsers
 * share the IEntityParser service and are told apart by ParserMetaData, which carries a Category
 * and a Model type. View models, views and channel models are picked by interface, by name or by
 * key. Load makes its own registrations first and then calls its helper methods in a fixed order.
 */
using System.Linq.Expressions;
using Autofac;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.ChangeLog;
using Selsatia.Sollemex.Core.Contracts.CopyPaste;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Discovery;
using Selsatia.Sollemex.Core.Contracts.Operations;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings.ViewModels;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.Reports;
using Selsatia.Sollemex.Core.Contracts.User;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Operations;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Types;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces.Channels;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces.Parser;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces.Parser.As2Config;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces.Reports;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces.Reports.StandardSettingsReport;
using Selsatia.Sollemex.Modules.AlarmSystem.Model;
using Selsatia.Sollemex.Modules.AlarmSystem.Model.Channels;
using Selsatia.Sollemex.Modules.AlarmSystem.Model.Rules;
using Selsatia.Sollemex.Modules.AlarmSystem.Operations;
using Selsatia.Sollemex.Modules.AlarmSystem.Parser;
using Selsatia.Sollemex.Modules.AlarmSystem.Parser.As2Config;
using Selsatia.Sollemex.Modules.AlarmSystem.Parser.Channels;
using Selsatia.Sollemex.Modules.AlarmSystem.Parser.Components;
using Selsatia.Sollemex.Modules.AlarmSystem.Parser.Rules;
using Selsatia.Sollemex.Modules.AlarmSystem.Properties;
using Selsatia.Sollemex.Modules.AlarmSystem.Provider;
using Selsatia.Sollemex.Modules.AlarmSystem.Reports;
using Selsatia.Sollemex.Modules.AlarmSystem.Reports.StandardSettingsReport;
using Selsatia.Sollemex.Modules.AlarmSystem.Service;
using Selsatia.Sollemex.Modules.AlarmSystem.Validator;
using Selsatia.Sollemex.Modules.AlarmSystem.View;
using Selsatia.Sollemex.Modules.AlarmSystem.ViewModel;
using Selsatia.Sollemex.Modules.AlarmSystem.ViewModel.Components;
using Selsatia.Sollemex.Modules.AlarmSystem.ViewModel.Rules;
using Selsatia.Sollemex.Modules.AlarmSystem.Visitor;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts;
using Selsatia.Sollemex.Universal.Interfaces.Core;
using Selsatia.Sollemex.Universal.Types;

using Selsatia.Sollemex.Modules.AlarmSystem.ViewModel.Tiles;
namespace Selsatia.Sollemex.Modules.AlarmSystem
{
	/// <summary>
	/// Autofac module: registering it with RegisterModule makes Autofac call Load with the builder
	/// that will produce the container.
	/// </summary>
	public class AlarmSystemModuleRegistry : Module
	{
		/// <summary>
		/// Name of the constructor parameter that WithParameter fills with a literal value; it must
		/// match the parameter name in the receiving constructors exactly, or the literal is not
		/// applied to that parameter.
		/// </summary>
		private const string SettingsId = "settingsId";

		/// <summary>
		/// When one service is registered more than once, Autofac uses the last registration for a
		/// single resolve and returns all of them, in registration order, for an IEnumerable
		/// request. Only in that case does the order of the calls in this method change behaviour.
		/// </summary>
		protected override void Load( ContainerBuilder builder )
		{
			// RegisterInstance shares this one pre-built localizer for every
			// IChangeLogItemLocalizer request; it is given this module's resource manager to look
			// up its texts.
			builder.RegisterInstance( new ChangeLogItemLocalizer( Properties.Resources.ResourceManager ) ).As<IChangeLogItemLocalizer>();

			// Registered as its own class and not behind any interface, with one shared instance
			// for the container's lifetime.
			builder.RegisterType<AlarmSystemModule>().SingleInstance();

			// WithParameter passes the literal "AlarmSystemSettings" as the settingsId argument.
			// The settings entity parser below gets the same literal, so changing it in one place
			// and not the other gives the repository and the parser different ids. The default
			// lifetime gives a new repository on each resolve.
			builder.RegisterType<ApplicationSettingsRepository<IAlarmApplicationSettingsModel>>().WithParameter( SettingsId, "AlarmSystemSettings" )
				.As<IApplicationSettingsRepository<IAlarmApplicationSettingsModel>>();

			builder.RegisterType<AlarmApplicationSettingsModelFactory>().As<IApplicationSettingsModelFactory<IAlarmApplicationSettingsModel>>();

			// Each WithMetadata call sets one property of the same ParserMetaData, so a consumer
			// reading this parser's metadata sees Category ProjectSetting together with Model
			// AlarmProjectSettingModel.
			builder.RegisterType<ApplicationSettingsEntityParser<IAlarmApplicationSettingsModel>>().WithParameter( SettingsId, "AlarmSystemSettings" ).As<IEntityParser>().
				WithMetadata<ParserMetaData>( m =>
				{
					m.For( s => s.Category, EntityType.ProjectSetting );
				} ).
				WithMetadata<ParserMetaData>( m =>
				{
					m.For( s => s.Model, typeof( AlarmProjectSettingModel ) );
				} );

			// UsingConstructor makes Autofac call the constructor that takes only
			// IAlarmSystemTileViewModel, even when another constructor could be satisfied.
			// ExternallyOwned leaves disposal of the tile to the code that resolves it instead of
			// the lifetime scope.
			builder.RegisterType<AlarmSystemTile>().UsingConstructor( typeof( IAlarmSystemTileViewModel ) ).ExternallyOwned();
			// One registration exposed as two services with the default lifetime, so each resolve
			// through either interface gives a separate view model; the tile and the
			// quick-navigation list share no instance through the container.
			builder.RegisterType<AlarmSystemTileViewModel>().As<IAlarmSystemTileViewModel>().As<IQuickNavigationItemViewModel>();

			// Resolved by name as object, so callers look the view up with the ViewNames key and
			// not by type.
			builder.RegisterType<AlarmSystemContainer>().Named<object>( ViewNames.AlarmSystemContainer );

			// Same pattern as the alarm system tile: a fixed constructor taking only its view
			// model interface, and disposal left to the caller.
			builder.RegisterType<SecurityAreasTile>().UsingConstructor( typeof( ISecurityAreasTileViewModel ) ).ExternallyOwned();
			builder.RegisterType<SecurityAreasTileViewModel>().As<ISecurityAreasTileViewModel>();

			builder.RegisterType<ConfigureSecurityView>().Named<object>( ViewNames.ConfigureSecurityView );

			builder.RegisterType<AlarmDiagnosticsTile>().UsingConstructor( typeof( IAlarmDiagnosticsTileViewModel ) ).ExternallyOwned();
			builder.RegisterType<AlarmDiagnosticsTileViewModel>().As<IAlarmDiagnosticsTileViewModel>();

			builder.RegisterType<AlarmDiagnostics>().Named<object>( ViewNames.AlarmDiagnostics );

			// Project part entities are parsed under the ProjectPart category; the Model metadata
			// names the concrete AlarmProjectPartModel that this parser produces.
			builder.RegisterType<AlarmProjectPartModelParser>().As<IEntityParser>().WithMetadata<ParserMetaData>( m =>
			{
				m.For( s => s.Category, EntityType.ProjectPart );
			} ).WithMetadata<ParserMetaData>( m =>
			{
				m.For( s => s.Model, typeof( AlarmProjectPartModel ) );
			} );
			// Each resolve through any of the three interfaces builds a new model. In this module
			// AlarmModel and SecurityAreaModel are also exposed as IServiceObject, so an
			// IEnumerable<IServiceObject> request includes all three.
			builder.RegisterType<AlarmProjectPartModel>().As<IAlarmSystemSettingsModel>().As<ISystemSettingsModel>().As<IServiceObject>();
			// The settings service answers both its alarm-specific interface and the general
			// ISystemSettingsService, with a new instance on each resolve.
			builder.RegisterType<AlarmSystemSettingsService>().As<IAlarmSystemSettingsService>().As<ISystemSettingsService>();
			builder.RegisterType<AlarmSystemDeviceCopyInformationOperation>().As<IAlarmSystemDeviceCopyInformationOperation>();

			// SingleInstance combined with three interfaces means all three resolve to the same
			// view model object, so state set through one interface is visible through the others
			// for the container's lifetime.
			builder.RegisterType<AlarmSystemSettingsViewModel>().As<IAlarmSystemSettingsViewModel>().As<IProjectScopeSystemSettingViewModel>().As<IProjectScopeItemViewModel>().SingleInstance();

			builder.RegisterType<AlarmSystemSettingsItemControl>().As<IProjectScopeSettingView>();
			builder.RegisterType<AlarmSystemFurtherSettingsItemControl>().As<IProjectScopeFurtherSettingView>();
			builder.RegisterType<AlarmSystemCommissioningPlugIn>().As<ICommissioningPlugIn>();

			// Registered by class only, so it must be requested as
			// SystemEventAssignedOutputVisitor; each resolve gives a new visitor.
			builder.RegisterType<SystemEventAssignedOutputVisitor>();

			// Every validator shares IValidator, so a consumer of IEnumerable<IValidator> receives
			// one of each in the order listed here. Adding a validator only needs another
			// registration in this block.
			builder.RegisterType<AlarmSystemValidator>().As<IValidator>();
			builder.RegisterType<VdsHomeValidator>().As<IValidator>();
			builder.RegisterType<InevitabilityValidator>().As<IValidator>();
			builder.RegisterType<MainSecurityAreaValidator>().As<IValidator>();
			builder.RegisterType<RemoteAlarmRuleTargetValidator>().As<IValidator>();
			builder.RegisterType<PhysicalDeviceNameLengthValidator>().As<IValidator>();
			builder.RegisterType<ComponentNameLengthValidator>().As<IValidator>();
			builder.RegisterType<AlertingRuleNameLengthValidator>().As<IValidator>();
			builder.RegisterType<SecurityAreaNameLengthValidator>().As<IValidator>();
			builder.RegisterType<UserNameLengthValidator>().As<IValidator>();
			builder.RegisterType<MyProfilePhoneNumberLengthValidator>().As<IValidator>();
			builder.RegisterType<MyProfileCompanyNameLengthValidator>().As<IValidator>();
			builder.RegisterType<MyProfileUserNameLengthValidator>().As<IValidator>();
			builder.RegisterType<InputOutputNameLengthValidator>().As<IValidator>();

			builder.RegisterType<ConfigureSecurityViewModel>().As<IConfigureSecurityViewModel>();
			// Registered as its own class only, with a new instance on each resolve.
			builder.RegisterType<SecurityAreaDetails>();

			builder.RegisterType<AlarmModel>().As<IAlarmModel>().As<IServiceObject>();

			// The alarm module's entry in the IModuleRequiredEntities collection, alongside any
			// other modules that register the same service.
			builder.RegisterType<AlarmRequiredEntities>().As<IModuleRequiredEntities>();

			// One SecurityAreaService is shared for the container's lifetime, and the zone add-on
			// is also a single instance. Whatever state either holds therefore lasts as long as
			// the container.
			builder.RegisterType<SecurityAreaService>().As<ISecurityAreaService>().SingleInstance();
			builder.RegisterType<SecurityAreaServiceAddOn>().As<IZoneServiceAddOn>().SingleInstance();
			// Unlike the service it works with, the security area view model is rebuilt on each
			// resolve.
			builder.RegisterType<SecurityAreaViewModel>().As<ISecurityAreaViewModel>();

			builder.RegisterType<SecurityGuardOperations>().As<ISecurityGuardOperations>();
			builder.RegisterType<ExternalDetectorOperation>().As<IExternalDetectorOperation>();
			builder.RegisterType<KeyPadChannelModelUpdateOperation>().As<IKeyPadChannelModelUpdateOperation>();

			// The As2 configuration parser is exposed only through its interface, with a new
			// parser per resolve.
			builder.RegisterType<As2ConfigParser>().As<IAs2ConfigParser>();

			// Alarm entities use the Alarm category and map to the concrete AlarmModel registered
			// earlier.
			builder.RegisterType<AlarmModelParser>().As<IEntityParser>().WithMetadata<ParserMetaData>( m =>
			{
				m.For( s => s.Category, EntityType.Alarm );
			} ).WithMetadata<ParserMetaData>( m =>
			{
				m.For( s => s.Model, typeof( AlarmModel ) );
			} );

			builder.RegisterType<SecurityAreaModel>().As<ISecurityAreaModel>().As<IServiceObject>();

			// Security areas are parsed under the Zone category, with SecurityAreaModel as the
			// Model that separates this parser from others in that category.
			builder.RegisterType<SecurityAreaModelParser>().As<IEntityParser>().WithMetadata<ParserMetaData>( m =>
			{
				m.For( s => s.Category, EntityType.Zone );
			} ).WithMetadata<ParserMetaData>( m =>
			{
				m.For( s => s.Model, typeof( SecurityAreaModel ) );
			} );

			builder.RegisterType<AlarmComponentModelFactory>().As<IAlarmComponentModelFactory>();
			builder.RegisterType<AlarmSystemChannelModelFactory>().As<IChannelModelFactory>();
			// The control unit parser handles sub-device models, while the parsers after it handle
			// component models. All of them are single instances, so any state a parser keeps
			// carries over from one parse to the next.
			builder.RegisterType<ControlUnitDeviceParser>().As<IComponentParser<IAlarmSystemSubDeviceModel>>().SingleInstance();
			// These component parsers share IComponentParser<IAlarmComponentModel>, and a consumer
			// taking IEnumerable of that service gets them in the order registered here.
			builder.RegisterType<KeypadComponentParser>().As<IComponentParser<IAlarmComponentModel>>().SingleInstance();
			builder.RegisterType<SirenComponentParser>().As<IComponentParser<IAlarmComponentModel>>().SingleInstance();
			builder.RegisterType<DoorWindowContactComponentParser>().As<IComponentParser<IAlarmComponentModel>>().SingleInstance();
			builder.RegisterType<TechnicalContactComponentParser>().As<IComponentParser<IAlarmComponentModel>>().SingleInstance();
			builder.RegisterType<KeyfobComponentParser>().As<IComponentParser<IAlarmComponentModel>>().SingleInstance();
			builder.RegisterType<SmokeHeatDetectorComponentParser>().As<IComponentParser<IAlarmComponentModel>>().SingleInstance();
			builder.RegisterType<GbdComponentParser>().As<IComponentParser<IAlarmComponentModel>>().SingleInstance();
			builder.RegisterType<MotionDetectorComponentParser>().As<IComponentParser<IAlarmComponentModel>>().SingleInstance();
			builder.RegisterType<DoorLockComponentParser>().As<IComponentParser<IAlarmComponentModel>>().SingleInstance();
			builder.RegisterType<IOModuleComponentParser>().As<IComponentParser<IAlarmComponentModel>>().SingleInstance();
			builder.RegisterType<RepeaterComponentParser>().As<IComponentParser<IAlarmComponentModel>>().SingleInstance();
			// Exposed only as IGeneralComponentParser, so it is not part of either
			// IComponentParser collection.
			builder.RegisterType<GeneralComponentParser>().As<IGeneralComponentParser>().SingleInstance();
			// One SingleInstance registration exposed as two services, so the component-parser and
			// sub-device-parser collections both contain the same InputComponentParser object. The
			// output parser on the next line follows the same rule.
			builder.RegisterType<InputComponentParser>().As<IComponentParser<IAlarmComponentModel>>().As<IComponentParser<IAlarmSystemSubDeviceModel>>().SingleInstance();
			builder.RegisterType<OutputComponentParser>().As<IComponentParser<IAlarmComponentModel>>().As<IComponentParser<IAlarmSystemSubDeviceModel>>().SingleInstance();

			// The tile is registered by class. Its view model is exposed both as its own class and
			// as ITileViewModel, and ExternallyOwned stops the container from disposing it.
			builder.RegisterType<AlertSettingsTile>();
			builder.RegisterType<AlertSettingsTileViewModel>().As<AlertSettingsTileViewModel>().As<ITileViewModel>().ExternallyOwned();
			// The view is found by the literal name "AlertSettingsView", not through a ViewNames
			// constant.
			builder.RegisterType<AlertSettingsView>().Named<object>( "AlertSettingsView" );
			builder.RegisterType<AlertSettingsViewModel>().As<IAlertSettingsViewModel>();

			builder.RegisterType<GeneralSettingsTile>();
			builder.RegisterType<GeneralSettingsTileViewModel>().As<GeneralSettingsTileViewModel>().As<ITileViewModel>().ExternallyOwned();
			builder.RegisterType<GeneralSettingsView>().Named<object>( "GeneralSettingsView" );
			builder.RegisterType<GeneralSettingsViewModel>().As<IGeneralSettingsViewModel>();
			// The business model behind the general settings view model, rebuilt on each resolve.
			builder.RegisterType<AlarmSystemGeneralSettingsBusinessModel>().As<IAlarmSystemGeneralSettingsBusinessModel>();

			// IAlarmComponentRestrictionService is registered twice. A single resolve returns the
			// later one, ObsoleteAlarmComponentRestrictionService, as one shared instance. An
			// IEnumerable request returns both, with a new AlarmComponentRestrictionService each
			// time.
			builder.RegisterType<AlarmComponentRestrictionService>().As<IAlarmComponentRestrictionService>();
			builder.RegisterType<ObsoleteAlarmComponentRestrictionService>().As<IAlarmComponentRestrictionService>().SingleInstance();

			// Adds the security-area restriction to the IDeviceRestriction services.
			builder.RegisterType<DeviceSecurityAreaRestriction>().As<IDeviceRestriction>();

			// These helpers add more ITileViewModel and IEntityParser registrations. Calling them
			// here places the remote alarm tile and then the IO configuration tile after the alert
			// and general settings tiles in an IEnumerable<ITileViewModel>.
			RegisterRemoteAlarmRules( builder );
			RegisterIoConfig( builder );
			// Open generic: a request for any closed IAlarmComponentViewModelBase<TModel,
			// TChannel> builds AlarmComponentViewModelBase with the same type arguments.
			builder.RegisterGeneric( typeof( AlarmComponentViewModelBase<,> ) ).As( typeof( IAlarmComponentViewModelBase<,> ) );
			builder.RegisterType<AlarmComponentTileViewModel>().As<IAlarmComponentTileViewModel>();
			// The incarnator is exposed through its interface and rebuilt on each resolve, like
			// the tile and profile view models around it.
			builder.RegisterType<AlarmComponentSidebarViewModelIncarnator>().As<IAlarmComponentSidebarViewModelIncarnator>();
			builder.RegisterType<AlarmComponentProfileViewModel>().As<IAlarmComponentProfileViewModel>();
			// Keyed by component schema id, so a caller holding that id can resolve the matching
			// sidebar view model as IAlarmComponentSidebarViewModelBase<IAlarmComponentModel,
			// IChannelModel>. The type must implement that closed interface, or Autofac rejects
			// the registration.
			builder.RegisterType<DoorWindowContactWirelessComponentSidebarViewModel>().As<IDoorWindowContactWirelessComponentSidebarViewModel>().Keyed<IAlarmComponentSidebarViewModelBase<IAlarmComponentModel,IChannelModel>>( "de.selsatia.schema.components.Alarm.Wireless.DoorWindowContact" );
			// Not keyed. The outdoor siren, indoor siren, smoke detector, technical contact, door
			// lock and key fob sidebar view models are reachable only through their own
			// interfaces, so a lookup by schema id finds no entry for them.
			builder.RegisterType<SirenOutdoorWirelessComponentSidebarViewModel>().As<ISirenOutdoorWirelessComponentSidebarViewModel>();
			builder.RegisterType<KeypadWirelessComponentSidebarViewModel>().As<IKeypadWirelessComponentSidebarViewModel>().Keyed<IAlarmComponentSidebarViewModelBase<IAlarmComponentModel, IChannelModel>>("de.selsatia.schema.components.Alarm.Wireless.Keypad");
			builder.RegisterType<SirenIndoorWirelessComponentSidebarViewModel>().As<ISirenIndoorWirelessComponentSidebarViewModel>();
			builder.RegisterType<RepeaterWirelessComponentSidebarViewModel>().As<IRepeaterWirelessComponentSidebarViewModel>().Keyed<IAlarmComponentSidebarViewModelBase<IAlarmComponentModel, IChannelModel>>("de.selsatia.schema.components.Alarm.Wireless.Repeater");
			builder.RegisterType<MotionDetectorCamWirelessComponentSidebarViewModel>().As<IMotionDetectorCamWirelessComponentSidebarViewModel>().Keyed<IAlarmComponentSidebarViewModelBase<IAlarmComponentModel,IChannelModel>>( "de.selsatia.schema.components.Alarm.Wireless.MotionDetectorCam" );
			builder.RegisterType<MotionDetectorWirelessComponentSidebarViewModel>().As<IMotionDetectorWirelessComponentSidebarViewModel>().Keyed<IAlarmComponentSidebarViewModelBase<IAlarmComponentModel,IChannelModel>>( "de.selsatia.schema.components.Alarm.Wireless.MotionDetector" );
			// The same type is registered twice, once for the in-wall and once for the on-wall
			// glass-break schema id, so both keys resolve to a new
			// GlassBreakDetectorWirelessComponentSidebarViewModel.
			builder.RegisterType<GlassBreakDetectorWirelessComponentSidebarViewModel>().As<IGlassBreakDetectorWirelessComponentSidebarViewModel>().Keyed<IAlarmComponentSidebarViewModelBase<IAlarmComponentModel,IChannelModel>>( "de.selsatia.schema.components.Alarm.Wireless.GlassBreakDetectorInWall" );
			builder.RegisterType<GlassBreakDetectorWirelessComponentSidebarViewModel>().As<IGlassBreakDetectorWirelessComponentSidebarViewModel>().Keyed<IAlarmComponentSidebarViewModelBase<IAlarmComponentModel,IChannelModel>>( "de.selsatia.schema.components.Alarm.Wireless.GlassBreakDetectorOnWall" );
			builder.RegisterType<SmokeDetectorWirelessComponentSidebarViewModel>().As<ISmokeDetectorWirelessComponentSidebarViewModel>();
			builder.RegisterType<TechnicalContactWirelessComponentSidebarViewModel>().As<ITechnicalContactWirelessComponentSidebarViewModel>();
			builder.RegisterType<DoorLockCylinderWirelessComponentSidebarViewModel>().As<IDoorLockCylinderWirelessComponentSidebarViewModel>();
			builder.RegisterType<KeyFobComponentSidebarViewModel>().As<IKeyFobComponentSidebarViewModel>();
			// A keyed lookup uses only the keyed registrations above, while an unkeyed request for
			// any closed IAlarmComponentSidebarViewModelBase is served by this open generic.
			builder.RegisterGeneric( typeof( AlarmComponentSidebarViewModelBase<,> ) ).As( typeof( IAlarmComponentSidebarViewModelBase<,> ) );
			// The sidebar view and the device sidebar fragment are resolved by literal names as
			// object.
			builder.RegisterType<AlarmComponentSidebarView>().Named<object>( "AlarmComponentSidebarView" );
			builder.RegisterType<AlarmSystemDeviceSidebarFragmentView>().Named<object>( "AlarmSystemSidebarFragment" );
			builder.RegisterType<AlarmSystemDeviceSidebarFragmentViewModel>().As<IAlarmSystemDeviceSidebarFragmentViewModel>();
			builder.RegisterType<AlarmSystemDeviceSidebarFragmentViewModelIncarnator>().As<IAlarmSystemDeviceSidebarFragmentViewModelIncarnator>();

			// Supplies IIoConfigListViewModel instances through the generic incarnator interface.
			builder.RegisterType<IoConfigListViewIncarnator>().As<IViewModelIncarnator<IIoConfigListViewModel>>();
			// Keyed by SystemTypeEnum.Alarm, so code that looks up ISubDeviceModel by system type
			// gets a new AlarmSystemSubDeviceModel for the alarm system.
			builder.RegisterType<AlarmSystemSubDeviceModel>().As<IAlarmSystemSubDeviceModel>().Keyed<ISubDeviceModel>( SystemTypeEnum.Alarm );

			// Sub-devices are parsed under the Device category, and the Model metadata names
			// AlarmSystemSubDeviceModel.
			builder.RegisterType<AlarmSystemSubDeviceModelParser>().As<IEntityParser>().WithMetadata<ParserMetaData>( m =>
			{
				m.For( s => s.Category, EntityType.Device );
			} ).WithMetadata<ParserMetaData>( m =>
			{
				m.For( s => s.Model, typeof( AlarmSystemSubDeviceModel ) );
			} );

			// Several parsers further down share the Channel category. Only the
			// Model metadata tells them apart, so each new channel parser needs its own model type
			// here.
			builder.RegisterType<AlarmComponentChannelModelParser>().As<IEntityParser>().WithMetadata<ParserMetaData>( m =>
			{
				m.For( s => s.Category, EntityType.Channel );
			} ).WithMetadata<ParserMetaData>( m =>
			{
				m.For( s => s.Model, typeof( AlarmComponentChannelModel ) );
			} );

			// Channel models are keyed by channel schema id, and each key resolves to a new model
			// of the registered class.
			builder.RegisterType<WirelessTechnicalContactChannelModel>().As<IWirelessTechnicalContactChannelModel>().Keyed<IChannelModel>( "de.selsatia.schema.channels.Alarm.Wireless.TechnicalContact" );
			// Resolving IAlarmComponentModel without a key gives a new AlarmComponentModelBase.
			builder.RegisterType<AlarmComponentModelBase>().As<IAlarmComponentModel>();
			builder.RegisterType<RemoteAlarmCustomRuleModel>().As<IRemoteAlarmCustomRuleModel>();

			// The plain ChannelModel class is the model for each of these schema keys, so those
			// channels have no class of their own. ExternallyOwned means the container never
			// disposes them and leaves that to the code that resolves them.
			builder.RegisterType<ChannelModel>().Keyed<IChannelModel>( "de.selsatia.schema.channels.Alarm.Wireless.SmokeHeatDetector" ).ExternallyOwned();
			builder.RegisterType<ChannelModel>().Keyed<IChannelModel>( "de.selsatia.schema.channels.Alarm.ControlUnit" ).ExternallyOwned();
			builder.RegisterType<ChannelModel>().Keyed<IChannelModel>( "de.selsatia.schema.channels.Alarm.Wireless.DoorLock" ).ExternallyOwned();
			builder.RegisterType<ChannelModel>().Keyed<IChannelModel>( "de.selsatia.schema.channels.Alarm.Wireless.SirenIndoor" ).ExternallyOwned();
			builder.RegisterType<ChannelModel>().Keyed<IChannelModel>( "de.selsatia.schema.channels.Alarm.Wireless.SirenOutdoor" ).ExternallyOwned();
			builder.RegisterType<ChannelModel>().Keyed<IChannelModel>( "de.selsatia.schema.channels.Alarm.Wireless.Keyfob" ).ExternallyOwned();
			builder.RegisterType<ChannelModel>().Keyed<IChannelModel>( "de.selsatia.schema.channels.Alarm.Wireless.IOModule" ).ExternallyOwned();
			builder.RegisterType<ChannelModel>().Keyed<IChannelModel>( "de.selsatia.schema.channels.Alarm.Wireless.Repeater" ).ExternallyOwned();

			// This parser shares the Channel category with the generic channel
			// parser above. Its Model metadata is what picks it for the technical-contact channel.
			builder.RegisterType<WirelessTechnicalContactChannelModelParser>()
				.As<IEntityParser>().WithMetadata<ParserMetaData>( m =>
				{
					m.For( s => s.Category, EntityType.Channel );
				} ).WithMetadata<ParserMetaData>( m =>
				{
					m.For( s => s.Model, typeof( WirelessTechnicalContactChannelModel ) );
				} );

			// Each channel model from here on is paired with a parser whose Model metadata names
			// the same class.
			builder.RegisterType<ExternalDetectorChannelModel>().As<IExternalDetectorChannelModel>().Keyed<IChannelModel>( "de.selsatia.schema.channels.Alarm.ExternalDetectorSecurityArea" );

			builder.RegisterType<ExternalDetectorChannelModelParser>()
				.As<IEntityParser>().WithMetadata<ParserMetaData>( m =>
				{
					m.For( s => s.Category, EntityType.Channel );
				} ).WithMetadata<ParserMetaData>( m =>
				{
					m.For( s => s.Model, typeof( ExternalDetectorChannelModel ) );
				} );


			// Input and output channels use their own model classes and keys.
			builder.RegisterType<InputChannelModel>().As<IInputChannelModel>().Keyed<IChannelModel>( "de.selsatia.schema.channels.Alarm.Input" );
			builder.RegisterType<InputChannelModelParser>().As<IEntityParser>().WithMetadata<ParserMetaData>( m =>
			{
				m.For( s => s.Category, EntityType.Channel );
			} ).WithMetadata<ParserMetaData>( m =>
			{
				m.For( s => s.Model, typeof( InputChannelModel ) );
			} );

			builder.RegisterType<OutputChannelModel>().As<IOutputChannelModel>().Keyed<IChannelModel>( "de.selsatia.schema.channels.Alarm.Output" );

			builder.RegisterType<OutputChannelModelParser>().As<IEntityParser>().WithMetadata<ParserMetaData>( m =>
			{
				m.For( s => s.Category, EntityType.Channel );
			} ).WithMetadata<ParserMetaData>( m =>
			{
				m.For( s => s.Model, typeof( OutputChannelModel ) );
			} );
			builder.RegisterType<DoorWindowContactWirelessChannelModel>().As<IDoorWindowContactWirelessChannelModel>().Keyed<IChannelModel>( "de.selsatia.schema.channels.Alarm.Wireless.DoorWindowContact" );
			builder.RegisterType<DoorWindowContactWirelessChannelModelParser>()
				.As<IEntityParser>().WithMetadata<ParserMetaData>( m =>
				{
					m.For( s => s.Category, EntityType.Channel );
				} ).WithMetadata<ParserMetaData>( m =>
				{
					m.For( s => s.Model, typeof( DoorWindowContactWirelessChannelModel ) );
				} );
			builder.RegisterType<MotionDetectorWirelessChannelModel>().As<IMotionDetectorWirelessChannelModel>().Keyed<IChannelModel>( "de.selsatia.schema.channels.Alarm.Wireless.MotionDetector" );
			builder.RegisterType<MotionDetectorWirelessChannelModelParser>()
				.As<IEntityParser>().WithMetadata<ParserMetaData>( m =>
				{
					m.For( s => s.Category, EntityType.Channel );
				} ).WithMetadata<ParserMetaData>( m =>
				{
					m.For( s => s.Model, typeof( MotionDetectorWirelessChannelModel ) );
				} );
			// Uses the same key-and-parser pairing as the channels above, for the motion detector
			// camera channel.
			builder.RegisterType<MotionDetectorCamWirelessChannelModel>().As<IMotionDetectorCamWirelessChannelModel>().Keyed<IChannelModel>(  "de.selsatia.schema.channels.Alarm.Wireless.MotionDetectorCam" );
			builder.RegisterType<MotionDetectorCamWirelessChannelModelParser>()
				.As<IEntityParser>().WithMetadata<ParserMetaData>( m =>
				{
					m.For( s => s.Category, EntityType.Channel );
				} ).WithMetadata<ParserMetaData>( m =>
				{
					m.For( s => s.Model, typeof( MotionDetectorCamWirelessChannelModel ) );
				} );
			// The glass-break channel has a single key, while the sidebar view model above is
			// keyed by two component ids.
			builder.RegisterType<GlassBreakDetectorWirelessChannelModel>().As<IGlassBreakDetectorWirelessChannelModel>()
				.Keyed<IChannelModel>( "de.selsatia.schema.channels.Alarm.Wireless.GlassBreakDetector" );
			builder.RegisterType<GlassBreakDetectorWirelessChannelModelParser>()
				.As<IEntityParser>().WithMetadata<ParserMetaData>( m =>
				{
					m.For( s => s.Category, EntityType.Channel );
				} ).WithMetadata<ParserMetaData>( m =>
				{
					m.For( s => s.Model, typeof( GlassBreakDetectorWirelessChannelModel ) );
				} );
			// Keypad channels get their own model class; the keypad has no plain ChannelModel key
			// in this module.
			builder.RegisterType<KeypadWirelessChannelModel>().As<IKeypadWirelessChannelModel>().Keyed<IChannelModel>( "de.selsatia.schema.channels.Alarm.Wireless.Keypad" );
			builder.RegisterType<KeypadWirelessChannelModelParser>()
				.As<IEntityParser>().WithMetadata<ParserMetaData>( m =>
				{
					m.For( s => s.Category, EntityType.Channel );
				} ).WithMetadata<ParserMetaData>( m =>
				{
					m.For( s => s.Model, typeof( KeypadWirelessChannelModel ) );
				} );

			// ChannelModel was given this SirenOutdoor key earlier as well, so a single keyed
			// resolve returns this later SirenOutdoorWirelessChannelModel registration.
			builder.RegisterType<SirenOutdoorWirelessChannelModel>().As<ISirenOutdoorWirelessChannelModel>().Keyed<IChannelModel>( "de.selsatia.schema.channels.Alarm.Wireless.SirenOutdoor" );
			builder.RegisterType<SirenOutdoorWirelessChannelModelParser>()
				.As<IEntityParser>().WithMetadata<ParserMetaData>( m =>
				{
					m.For( s => s.Category, EntityType.Channel );
				} ).WithMetadata<ParserMetaData>( m =>
				{
					m.For( s => s.Model, typeof( SirenOutdoorWirelessChannelModel ) );
				} );

			// One component pool parser is shared for the container's lifetime.
			builder.RegisterType<AlarmSystemComponentPoolParser>().As<IAlarmSystemComponentPoolParser>().SingleInstance();
			builder.RegisterType<ChannelComponentIdGenerator>().As<IChannelComponentIdGenerator>();
			builder.RegisterType<AlarmUserManagementActor>().As<IUserManagementActor>();
			// These visitors and PhysicalDeviceAcceptable are registered by class only, so they
			// must be requested by their concrete types.
			builder.RegisterType<ComponentIdGenerationVisitor>();
			builder.RegisterType<SecurityAreaAssociationVisitor>();
			builder.RegisterType<As2ConfigSerializationVisitor>();
			builder.RegisterType<PhysicalDeviceAcceptable>();

			// Each of these adds an alarm-system step to its device operation service, alongside
			// any other registrations of the same interface.
			builder.RegisterType<AdditionalCreateDeviceOperationAlarmSystem>().As<IAdditionalCreateDeviceOperation>();
			builder.RegisterType<AdditionalPairDeviceOperationAlarmSystem>().As<IAdditionalPairDeviceOperation>();
			builder.RegisterType<AdditionalUnpairDeviceOperationAlarmSystem>().As<IAdditionalUnpairDeviceOperation>();
			// Duplication operations are chosen by DuplicateMetaData. Here Model is the interface
			// IAlarmComponentModel, not a concrete class as in the parser metadata.
			builder.RegisterType<AlarmComponentDuplicationOperation>().As<IAssociationDuplicateOperation>().WithMetadata<DuplicateMetaData>( m => m.For( s => s.Category,
				EntityType.AlarmComponent ) ).WithMetadata<DuplicateMetaData>( m => m.For( s => s.Model, typeof( IAlarmComponentModel ) ) );
			// Both cleaners share IProjectTemplateCleaner, so an IEnumerable consumer runs through
			// the sub-device cleaner first and the components cleaner second.
			builder.RegisterType<ProjectTemplateAlarmSubDeviceCleaner>().As<IProjectTemplateCleaner>();
			builder.RegisterType<ProjectTemplateAlarmComponentsCleaner>().As<IProjectTemplateCleaner>();

			// Joins the IRestrictionService collection for component copying.
			builder.RegisterType<AlarmComponentCopyRestrictionService>().As<IRestrictionService>();

			builder.RegisterType<ActivateKnxOperation>().As<IActivateKnxOperation>();
			builder.RegisterType<Channel2ZoneMateProvider>().As<IChannel2ZoneMateProvider>();

			builder.RegisterType<AlarmDiagnosticsViewModel>().As<IAlarmDiagnosticsViewModel>();
			builder.RegisterType<AlarmDiagnosticsDeviceViewModel>().As<IAlarmDiagnosticsDeviceViewModel>();
			builder.RegisterType<AlarmDiagnosticsComponentViewModel>().As<IAlarmDiagnosticsComponentViewModel>();
			// AlarmDiagnostics is registered again under the literal name "AlarmDiagnostics", so
			// it can also be resolved by that string.
			builder.RegisterType<AlarmDiagnostics>().Named<object>( "AlarmDiagnostics" );
			// Exposed only through IDiagnosticResultParser and rebuilt on each resolve.
			builder.RegisterType<DiagnosticResultParser>().As<IDiagnosticResultParser>();

			// The dialog is resolved by name as a WPF Window. Its view model is ExternallyOwned,
			// so the container leaves its disposal to the caller.
			builder.RegisterType<AlarmRunInstallerModeViewModel>().As<IAlarmRunInstallerModeViewModel>().ExternallyOwned();
			builder.RegisterType<AlarmRunInstallerModeDialog>().Named<System.Windows.Window>( "AlarmRunInstallerModeDialog" );

			builder.RegisterType<LearnedInAlarmComponentService>().As<ILearnedInAlarmComponentsService>();

			// The discovered-component collection and its factory are single instances, so every
			// consumer sees the same list for the container's lifetime.
			builder.RegisterType<DiscoveredAlarmComponentViewModelCollectionAsync>().As<IDiscoveredAlarmComponentViewModelCollection>().SingleInstance();
			builder.RegisterType<DiscoveredAlarmComponentViewModelFactory>().As<IDiscoveredAlarmComponentViewModelFactory>().SingleInstance();

			builder.RegisterType<AlarmDevicePackageQuery>().As<IAlarmDevicePackageQuery>();

			// Component model parsers are registered last among the parsers, after all the channel
			// and rule parsers.
			RegisterComponentModels( builder );

			RegisterAs2ConfigurationServices( builder );

			RegisterReportTypes( builder );
		}
	
		/// <summary>
		/// Registers the IO configuration tile, list and detail types. The detail views and the
		/// tile are registered by class only, while the list view is also named.
		/// </summary>
		private static void RegisterIoConfig(ContainerBuilder builder)
		{
			builder.RegisterType<IoConfigTile>();
			// Like the other settings tiles, the view model is exposed as its class and as
			// ITileViewModel and is not disposed by the container.
			builder.RegisterType<IoConfigTileViewModel>().As<IoConfigTileViewModel>().As<ITileViewModel>().ExternallyOwned();
			builder.RegisterType<IoConfigListView>().Named<object>("IoConfigListView");
			builder.RegisterType<IoConfigListViewModel>().As<IIoConfigListViewModel>();
			builder.RegisterType<IoConfigListItemViewModel>().As<IIoConfigListItemViewModel>();
			builder.RegisterType<InputConfigDetailsView>();
			builder.RegisterType<InputConfigDetailsViewModel>().As<IInputConfigDetailsViewModel>();
			builder.RegisterType<OutputConfigDetailsView>();
			builder.RegisterType<OutputConfigDetailsViewModel>().As<IOutputConfigDetailsViewModel>();
		}

		/// <summary>
		/// Rule and target view models are keyed by enum values, so factories can pick a view model
		/// from a rule type or target type. Every rule parser shares the AlarmSystemRule category
		/// and every target parser the AlarmSystemRuleTarget category, and they differ only in
		/// Model metadata.
		/// </summary>
		private static void RegisterRemoteAlarmRules(ContainerBuilder builder)
		{
			builder.RegisterType<AlarmEventViewModel>().As<IAlarmEventViewModel>();
			builder.RegisterType<RemoteAlarmTile>();
			builder.RegisterType<RemoteAlarmRuleView>();
			builder.RegisterType<RemoteAlarmTileViewModel>().As<RemoteAlarmTileViewModel>().As<ITileViewModel>().ExternallyOwned();
			builder.RegisterType<RemoteAlarmRuleService>().As<IRemoteAlarmRuleService>();
			builder.RegisterType<RemoteAlarmListView>().Named<object>("RemoteAlarmListView");
			builder.RegisterType<RemoteAlarmListViewModel>().As<IRemoteAlarmListViewModel>();
			// Only Custom and Cms rule types have keyed view models here. Looking up any other key
			// through Autofac's IIndex finds nothing: TryGetValue returns false and the indexer
			// throws.
			builder.RegisterType<RemoteAlarmCustomRuleViewModel>().Keyed<IRemoteAlarmRuleViewModelBase>(RemoteAlarmRuleTypeEnum.Custom);
			builder.RegisterType<RemoteAlarmCmsRuleViewModel>().Keyed<IRemoteAlarmRuleViewModelBase>(RemoteAlarmRuleTypeEnum.Cms);
			builder.RegisterType<RemoteAlarmRuleViewModelFactory>().As<IRemoteAlarmRuleViewModelFactory>();
			builder.RegisterType<RemoteAlarmCustomRuleModelParser>().As<IEntityParser>().WithMetadata<ParserMetaData>(m => m.For(s => s.Category, EntityType.AlarmSystemRule))
				.WithMetadata<ParserMetaData>(m => m.For(s => s.Model, typeof(RemoteAlarmCustomRuleModel)));
			builder.RegisterType<RemoteAlarmCmsRuleModelParser>().As<IEntityParser>().WithMetadata<ParserMetaData>(m => m.For(s => s.Category, EntityType.AlarmSystemRule))
				.WithMetadata<ParserMetaData>(m => m.For(s => s.Model, typeof(RemoteAlarmCmsRuleModel)));
			// Each target model is exposed by its interface, and the matching view model is keyed
			// by RemoteAlarmTargetType.
			builder.RegisterType<RemoteAlarmRuleTargetSmsModel>().As<IRemoteAlarmRuleTargetSmsModel>();
			builder.RegisterType<RemoteAlarmRuleTargetSmsViewModel>().Keyed<IRemoteAlarmRuleTargetViewModel>(RemoteAlarmTargetType.GsmSms);
			builder.RegisterType<RemoteAlarmRuleTargetVoiceModel>().As<IRemoteAlarmRuleTargetVoiceModel>();
			builder.RegisterType<RemoteAlarmRuleTargetVoiceViewModel>().Keyed<IRemoteAlarmRuleTargetViewModel>(RemoteAlarmTargetType.GsmVoice);
			builder.RegisterType<RemoteAlarmRuleTargetIpModel>().As<IRemoteAlarmRuleTargetIpModel>();
			builder.RegisterType<RemoteAlarmRuleTargetIpViewModel>().Keyed<IRemoteAlarmRuleTargetViewModel>(RemoteAlarmTargetType.CmsIp);
			builder.RegisterType<RemoteAlarmRuleTargetPstnModel>().As<IRemoteAlarmRuleTargetPstnModel>();
			builder.RegisterType<RemoteAlarmRuleTargetPstnViewModel>().Keyed<IRemoteAlarmRuleTargetViewModel>(RemoteAlarmTargetType.CmsPstn);
			builder.RegisterType<RemoteAlarmRuleTargetGsmModel>().As<IRemoteAlarmRuleTargetGsmModel>();
			builder.RegisterType<RemoteAlarmRuleTargetGsmViewModel>().Keyed<IRemoteAlarmRuleTargetViewModel>(RemoteAlarmTargetType.CmsGsm);
			builder.RegisterType<RemoteAlarmRuleTargetNoAlternativeModel>().As<IRemoteAlarmRuleTargetNoAlternativeModel>();
			builder.RegisterType<RemoteAlarmRuleTargetNoAlternativeViewModel>().Keyed<IRemoteAlarmRuleTargetViewModel>(RemoteAlarmTargetType.CmsNoAlternative);
			builder.RegisterType<RemoteAlarmRuleTargetViewModelFactory>().As<IRemoteAlarmRuleTargetViewModelFactory>();
			// One parser per target model, each naming its model class in the Model metadata.
			builder.RegisterType<RemoteAlarmRuleTargetSmsModelParser>().As<IEntityParser>().WithMetadata<ParserMetaData>(m => m.For(s => s.Category, EntityType.AlarmSystemRuleTarget)).WithMetadata<ParserMetaData>(m => m.For(s => s.Model, typeof(RemoteAlarmRuleTargetSmsModel)));
			builder.RegisterType<RemoteAlarmRuleTargetVoiceModelParser>().As<IEntityParser>().WithMetadata<ParserMetaData>(m => m.For(s => s.Category, EntityType.AlarmSystemRuleTarget)).WithMetadata<ParserMetaData>(m => m.For(s => s.Model, typeof(RemoteAlarmRuleTargetVoiceModel)));
			builder.RegisterType<RemoteAlarmRuleTargetIpModelParser>().As<IEntityParser>().WithMetadata<ParserMetaData>(m => m.For(s => s.Category, EntityType.AlarmSystemRuleTarget)).WithMetadata<ParserMetaData>(m => m.For(s => s.Model, typeof(RemoteAlarmRuleTargetIpModel)));
			builder.RegisterType<RemoteAlarmRuleTargetPstnModelParser>().As<IEntityParser>().WithMetadata<ParserMetaData>(m => m.For(s => s.Category, EntityType.AlarmSystemRuleTarget)).WithMetadata<ParserMetaData>(m => m.For(s => s.Model, typeof(RemoteAlarmRuleTargetPstnModel)));
			builder.RegisterType<RemoteAlarmRuleTargetGsmModelParser>().As<IEntityParser>().WithMetadata<ParserMetaData>(m => m.For(s => s.Category, EntityType.AlarmSystemRuleTarget)).WithMetadata<ParserMetaData>(m => m.For(s => s.Model, typeof(RemoteAlarmRuleTargetGsmModel)));
			builder.RegisterType<RemoteAlarmRuleTargetNoAlternativeModelParser>().As<IEntityParser>().WithMetadata<ParserMetaData>(m => m.For(s => s.Category, EntityType.AlarmSystemRuleTarget)).WithMetadata<ParserMetaData>(m => m.For(s => s.Model, typeof(RemoteAlarmRuleTargetNoAlternativeModel)));
		}

		/// <summary>
		/// Registers the definition mapper and thirteen wireless component parsers, all with
		/// Category AlarmComponent, so the Model type alone picks the parser for a component.
		/// </summary>
		private void RegisterComponentModels( ContainerBuilder builder )
		{
			// One mapper is shared for the container's lifetime.
			builder.RegisterType<AlarmComponentDefinitionMapper>().As<IAlarmComponentDefinitionMapper>().SingleInstance();

			builder.RegisterType<DoorLockWirelessComponentModelParser>().As<IEntityParser>().WithMetadata<ParserMetaData>( m =>
			{
				m.For( s => s.Category, EntityType.AlarmComponent );
			} ).WithMetadata<ParserMetaData>( m =>
			{
				m.For( s => s.Model, typeof( DoorLockWirelessComponentModel ) );
			} );

			builder.RegisterType<DoorWindowContactWirelessComponentParser>().As<IEntityParser>().WithMetadata<ParserMetaData>( m =>
			{
				m.For( s => s.Category, EntityType.AlarmComponent );
			} ).WithMetadata<ParserMetaData>( m =>
			{
				m.For( s => s.Model, typeof( DoorWindowContactWirelessComponentModel ) );
			} );

			builder.RegisterType<IoModuleWirelessComponentModelParser>().As<IEntityParser>().WithMetadata<ParserMetaData>( m =>
			{
				m.For( s => s.Category, EntityType.AlarmComponent );
			} ).WithMetadata<ParserMetaData>( m =>
			{
				m.For( s => s.Model, typeof( IoModuleWirelessComponentModel ) );
			} );

			builder.RegisterType<GlassBreakDetectorWirelessComponentParser>().As<IEntityParser>().WithMetadata<ParserMetaData>( m =>
			{
				m.For( s => s.Category, EntityType.AlarmComponent );
			} ).WithMetadata<ParserMetaData>( m =>
			{
				m.For( s => s.Model, typeof( GlassBreakDetectorWirelessComponentModel ) );
			} );

			builder.RegisterType<KeyfobWirelessComponentModelParser>().As<IEntityParser>().WithMetadata<ParserMetaData>( m =>
			{
				m.For( s => s.Category, EntityType.AlarmComponent );
			} ).WithMetadata<ParserMetaData>( m =>
			{
				m.For( s => s.Model, typeof( KeyfobWirelessComponentModel));
			} );

			builder.RegisterType<KeyPadWirelessComponentModelParser>().As<IEntityParser>().WithMetadata<ParserMetaData>( m =>
			{
				m.For( s => s.Category, EntityType.AlarmComponent );
			} ).WithMetadata<ParserMetaData>( m =>
			{
				m.For( s => s.Model, typeof( KeypadWirelessComponentModel ) );
			} );

			builder.RegisterType<MotionDetectorCamWirelessComponentParser>().As<IEntityParser>().WithMetadata<ParserMetaData>( m =>
			{
				m.For( s => s.Category, EntityType.AlarmComponent );
			} ).WithMetadata<ParserMetaData>( m =>
			{
				m.For( s => s.Model, typeof( MotionDetectorCamWirelessComponentModel ) );
			} );

			builder.RegisterType<MotionDetectorWirelessComponentParser>().As<IEntityParser>().WithMetadata<ParserMetaData>( m =>
			{
				m.For( s => s.Category, EntityType.AlarmComponent );
			} ).WithMetadata<ParserMetaData>( m =>
			{
				m.For( s => s.Model, typeof( MotionDetectorWirelessComponentModel ) );
			} );

			builder.RegisterType<SirenOutdoorWirelessComponentModelParser>().As<IEntityParser>().WithMetadata<ParserMetaData>( m =>
			{
				m.For( s => s.Category, EntityType.AlarmComponent );
			} ).WithMetadata<ParserMetaData>( m =>
			{
				m.For( s => s.Model, typeof( SirenOutdoorWirelessComponentModel ) );
			} );

			builder.RegisterType<SirenIndoorWirelessComponentModelParser>().As<IEntityParser>().WithMetadata<ParserMetaData>( m =>
			{
				m.For( s => s.Category, EntityType.AlarmComponent );
			} ).WithMetadata<ParserMetaData>( m =>
			{
				m.For( s => s.Model, typeof( SirenIndoorWirelessComponentModel ) );
			} );

			builder.RegisterType<SmokeHeatDetectorWirelessComponentModelParser>().As<IEntityParser>().WithMetadata<ParserMetaData>( m =>
			{
				m.For( s => s.Category, EntityType.AlarmComponent );
			} ).WithMetadata<ParserMetaData>( m =>
			{
				m.For( s => s.Model, typeof( SmokeHeatDetectorWirelessComponentModel ) );
			} );

			builder.RegisterType<TechnicalContactDetectorWirelessComponentModelParser>().As<IEntityParser>().WithMetadata<ParserMetaData>( m =>
			{
				m.For( s => s.Category, EntityType.AlarmComponent );
			} ).WithMetadata<ParserMetaData>( m =>
			{
				m.For( s => s.Model, typeof( TechnicalContactWirelessComponentModel ) );
			} );

			builder.RegisterType<RepeaterWirelessComponentParser>().As<IEntityParser>().WithMetadata<ParserMetaData>( m =>
			{
				m.For( s => s.Category, EntityType.AlarmComponent );
			} ).WithMetadata<ParserMetaData>( m =>
			{
				m.For( s => s.Model, typeof( RepeaterWirelessComponentModel ) );
			} );
		}

		/// <summary>
		/// Only the proxy is exposed as IMcuConfigurationService. The local-file and MCU services
		/// are registered by class, so code needing them directly must ask for the concrete type.
		/// All three are single instances.
		/// </summary>
		private void RegisterAs2ConfigurationServices( ContainerBuilder builder )
		{
			builder.RegisterType<LocalFileMcuConfigurationService>().SingleInstance();
			builder.RegisterType<McuConfigurationService>().SingleInstance();
			builder.RegisterType<McuConfigurationProxyService>().As<IMcuConfigurationService>().SingleInstance();
		}

		/// <summary>
		/// Several report sources share IAlarmSystemReportDataService. An IEnumerable consumer
		/// receives SecurityAreaConfigurationService, RemoteAlarmConfigrationService,
		/// OutputConfigurationService, InputConfigurationService, StandardSettingsReportService,
		/// then AlertSettingsService.
		/// </summary>
		private void RegisterReportTypes( ContainerBuilder builder )
		{
			builder.RegisterType<AlarmSystemChapterDataSource>().As<IAlarmSystemChapterDataSource>();
			builder.RegisterType<SecurityAreaConfigurationService>().As<IAlarmSystemReportDataService>();
			builder.RegisterType<RemoteAlarmConfigrationService>().As<IAlarmSystemReportDataService>();
			builder.RegisterType<OutputConfigurationService>().As<IAlarmSystemReportDataService>();
			builder.RegisterType<InputConfigurationService>().As<IAlarmSystemReportDataService>();
			builder.RegisterType<StandardSettingsReportService>().As<IAlarmSystemReportDataService>();
			// The region and time and standard-settings helpers have their own interfaces and do
			// not join the report data collection.
			builder.RegisterType<RegionAndTimeReportService>().As<IRegionAndTimeReportService>();
			builder.RegisterType<StandardSettingsArmingOrderReportService>().As<IStandardSettingsArmingOrderReportService>();
			builder.RegisterType<StandardSettingsBypassService>().As<IStandardSettingsBypassService>();
			builder.RegisterType<StandardSettingsTwoTriggerService>().As<IStandardSettingsTwoTriggerService>();
			builder.RegisterType<StandardSettingsConnectionConfigurationService>().As<IStandardSettingsConnectionConfigurationService>();
			builder.RegisterType<AlertSettingsService>().As<IAlarmSystemReportDataService>();
			// The module-level report service is exposed as IModuleReportService, next to the
			// components report service it sits beside.
			builder.RegisterType<AlarmSystemReportService>().As<IModuleReportService>();
			builder.RegisterType<AlarmComponentsReportService>().As<IAlarmComponentsReportService>();
		}
	}
}

/*
 * Registers the device module's services, view models, views, validators, firmware-update pieces
 * and device-package parsers and factories with an Autofac container. Load does most of the
 * registering itself and hands three groups to private helpers: firmware update, project and local
 * device-package services, and the package parsers with their factories. Most registrations are
 * transient; those marked SingleInstance are shared for the container's lifetime, and a
 * SingleInstance type exposed under several interfaces shares that one instance across them. Where
 * several types register the same service, a plain resolve returns the last one registered and an
 * IEnumerable resolve returns them all in registration order, so the order of calls matters. A
 * feature toggle read while loading swaps three firmware-update services for the simulated classes
 * nested at the end.
 */
namespace Selsatia.Sollemex.Modules.SelsatiaDevice {
  using Autofac;
  using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
  using Selsatia.Sollemex.Core.Contracts;
  using Selsatia.Sollemex.Core.Contracts.Channel;
  using Selsatia.Sollemex.Core.Contracts.Components;
  using Selsatia.Sollemex.Core.Contracts.Device;
  using Selsatia.Sollemex.Core.Contracts.Device.ViewModel;
  using Selsatia.Sollemex.Core.Contracts.DevicePackage;
  using Selsatia.Sollemex.Core.Contracts.Package;
  using Selsatia.Sollemex.Core.Contracts.Projects;
  using Selsatia.Sollemex.Core.Contracts.Releases;
  using Selsatia.Sollemex.Core.Contracts.Reports;
  using Selsatia.Sollemex.Core.Contracts.Validation;
  using Selsatia.Sollemex.Core.Contracts.WorkInProgress;
  using Selsatia.Sollemex.Modules.SelsatiaDevice.Channels;
  using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts;
  using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.Channels;
  using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.DeviceIntercom;
  using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.FirmwareUpdate;
  using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.Package;
  using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.Services;
  using Selsatia.Sollemex.Modules.SelsatiaDevice.DeviceCatalog;
  using Selsatia.Sollemex.Modules.SelsatiaDevice.DeviceCatalog.Interfaces;
  using Selsatia.Sollemex.Modules.SelsatiaDevice.DeviceCatalog.View;
  using Selsatia.Sollemex.Modules.SelsatiaDevice.DeviceCatalog.ViewModels;
  using Selsatia.Sollemex.Modules.SelsatiaDevice.DeviceIntercom;
  using static Selsatia.Sollemex.Modules.SelsatiaDevice.DeviceIntercom.AfterPairUnpairDeviceOperationDeviceIntercom;
  using Selsatia.Sollemex.Modules.SelsatiaDevice.DevicePackage.Interfaces;
  using Selsatia.Sollemex.Modules.SelsatiaDevice.DevicePackage.Models;
  using Selsatia.Sollemex.Modules.SelsatiaDevice.DevicePackage.Services;
  using Selsatia.Sollemex.Modules.SelsatiaDevice.DevicePackage.ViewModels;
  using Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate;
  using Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.Interfaces;
  using Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.Models;
  using Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.Observer;
  using Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.TransportLayer;
  using Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.View;
  using Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.ViewModels;
  using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces;
  using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package;
  using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package.DeviceFeatures;
  using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.ViewModel;
  using Selsatia.Sollemex.Modules.SelsatiaDevice.Operations;
  using Selsatia.Sollemex.Modules.SelsatiaDevice.Package;
  using Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Factories;
  using Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Factories.DefinitionsFactories;
  using Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models;
  using static Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.PackageDefinitionsModel;
  using Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.RawModels;
  using Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Parser;
  using Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Parser.DefinitionsParser;
  using Selsatia.Sollemex.Modules.SelsatiaDevice.ProductInfo;
  using Selsatia.Sollemex.Modules.SelsatiaDevice.Reports;
  using Selsatia.Sollemex.Modules.SelsatiaDevice.Services;
  using Selsatia.Sollemex.Modules.SelsatiaDevice.Validator;
  using Selsatia.Sollemex.Modules.SelsatiaDevice.ViewModel;
  using Selsatia.Sollemex.Modules.Visualization.Contracts;
  using Selsatia.Sollemex.Universal.Interfaces.Core;
  using Selsatia.Sollemex.Universal.Interfaces.Progress;
  using System;
  using System.Threading.Tasks;
  using System.Windows.Controls;
  using IXmlRpcFragmentedFirmwareMgmtService = Selsatia.Sollemex.Core.Contracts.Device.IXmlRpcFragmentedFirmwareMgmtService;
  using IDevicePackage = Selsatia.Sollemex.Core.Contracts.Device.IDevicePackage;

  /// <summary>
  /// Autofac module: Autofac calls Load once with the ContainerBuilder the module is registered on,
  /// and every registration below goes into that one builder.
  /// </summary>
  public class SelsatiaDeviceModuleRegistry : Module {
    /// <summary>
    /// Registrations happen in a fixed sequence. RegisterFirmwareUpdate runs in the middle, and the
    /// two device-package helpers run last. A service registered both here and in a helper
    /// therefore gets the helper's type as its plain-resolve default, as
    /// IAdditionalCreateDeviceOperation does.
    /// </summary>
    protected override void Load(ContainerBuilder builder) {
      builder.RegisterType<SelsatiaDeviceSideBarViewModel>().As<ISelsatiaDeviceSideBarViewModel>();
      // A view registered only as Named<object> is no longer resolvable by its own type. Callers
      // must ask for object under exactly this name string, and a typo shows up only at runtime.
      builder.RegisterType<View.SelsatiaDeviceSideBarView>().Named<object>("SelsatiaDeviceSideBarView");
      // Registered under its own concrete type only, so it can be resolved as SelsatiaDeviceModule
      // but not through any interface.
      builder.RegisterType<SelsatiaDeviceModule>();

      // Only another name for the same builder. Everything registered through stepOperations lands
      // in the same container as the builder calls around it.
      var stepOperations = builder;

      stepOperations.RegisterType<DeviceCreateAndAssociateOperation>().As<IDeviceCreateAndAssociateOperation>();
      stepOperations.RegisterType<DeviceCreateOnlyOperation>().As<IDeviceCreateOnlyOperation>();
      stepOperations.RegisterType<DeviceSupportService>().As<IDeviceSupportService>();
      stepOperations.RegisterType<DeviceUpdateOperation>().As<IDeviceUpdateOperation>();
      stepOperations.RegisterType<DeviceAddOrUpdateDefaultPackageOperation>().As<IDeviceAddOrUpdateDefaultPackageOperation>();
      // Transient, so each resolve builds a new window. A closed WPF Window cannot be shown again,
      // so callers need a fresh resolve per display.
      stepOperations.RegisterType<FirmwareUpdateView>().Named<System.Windows.Window>("FirmwareUpdateView");
      stepOperations.RegisterType<FirmwareUpdateItemViewModel>().As<IFirmwareUpdateItemViewModel>();
      // Registered for the closed generic interface, so consumers must request exactly these type
      // arguments to receive this creator.
      stepOperations.RegisterType<FirmwareUpdateItemViewModelCreator>().As<Universal.Interfaces.IViewModelCreator<IFirmwareUpdateItemModel, IFirmwareUpdateItemViewModel>>();
      stepOperations.RegisterType<FirmwareUpdateCatalogViewModel>().As<IFirmwareUpdateCatalogViewModel>();
      stepOperations.RegisterType<ProjectDeviceService>().As<IProjectDeviceService>();
      stepOperations.RegisterType<FirmwareUpdateItemModel>().As<IFirmwareUpdateItemModel>();
      stepOperations.RegisterType<FirmwareUpdateListViewModel>().As<IFirmwareUpdateListViewModel>();
      stepOperations.RegisterType<View.ConnectDeviceDirectlyView>().Named<System.Windows.Window>("ConnectDeviceDirectlyView");
      // DeviceCatalogViewModelCollection is registered twice. The unnamed registration is one
      // shared singleton. The named "AssistantCatalog" registration below is transient, so each
      // named resolve gets a new collection that is separate from the shared one.
      stepOperations.RegisterType<DeviceCatalogViewModelCollection>().As<IDeviceCatalogViewModelCollection>().SingleInstance();
      stepOperations.RegisterType<DeviceCatalogViewModelCollection>().Named<IDeviceCatalogViewModelCollection>("AssistantCatalog");
      // PreserveExistingDefaults keeps an IDevicePackagePathProvider registered earlier as the
      // default. This type then answers a plain resolve only when nothing else was registered
      // first, though it still appears in an IEnumerable resolve.
      stepOperations.RegisterType<DevicePackagePathProvider>().As<IDevicePackagePathProvider>().PreserveExistingDefaults();
      stepOperations.RegisterType<DevicePackageAdapter>().As<IDevicePackage>();
      // One singleton instance serves both IDeviceCatalogService and ICatalogItemFirmwareService,
      // so state changed through one interface is seen through the other.
      stepOperations.RegisterType<DeviceCatalogService>().As<IDeviceCatalogService>().As<ICatalogItemFirmwareService>().SingleInstance();
      stepOperations.RegisterType<PackageDefinitionProvider>().As<IPackageDefinitionProvider>().SingleInstance();
      stepOperations.RegisterType<ComponentOrderInfoProvider>().As<IComponentOrderInfoProvider>();

      stepOperations.RegisterType<DeviceCatalogItemViewModel>().As<IDeviceCatalogItemViewModel>();
      // Same pattern: a single shared instance behind both collection interfaces.
      stepOperations.RegisterType<LocalDevicePackageViewModelCollection>().As<ILocalDevicePackageViewModelCollection>().As<ILocatableDevicePackageViewModelCollection>().SingleInstance();
      stepOperations.RegisterType<DeviceAlarmComponentViewModel>().As<IDeviceAlarmComponentViewModel>();
      // Transient with two interfaces, so resolving IDeviceComponentViewModel and
      // IDeviceGenericComponentViewModel yields two separate instances.
      stepOperations.RegisterType<DeviceGenericComponentViewModel>().As<IDeviceComponentViewModel>().As<IDeviceGenericComponentViewModel>();
      stepOperations.RegisterType<CatalogGroupingItemViewModel>().As<ICatalogGroupingItemViewModel>();
      stepOperations.RegisterType<CatalogAlarmGroupingItemViewModel>().As<ICatalogAlarmGroupingItemViewModel>();
      stepOperations.RegisterType<CatalogExpanderItemViewModel>().As<ICatalogExpanderItemViewModel>();
      stepOperations.RegisterType<DeviceCatalogItemViewModelFactory>().As<IDeviceCatalogItemViewModelFactory>();
      stepOperations.RegisterType<DiscoveredAlarmComponentViewModel>().As<IDiscoveredAlarmComponentViewModel>();
      stepOperations.RegisterType<DeviceSubComponentViewModel>().As<IDeviceSubComponentViewModel>();
      stepOperations.RegisterType<DeviceFunctionViewModel>().As<IDeviceFunctionViewModel>();
      // Self-registration only: resolvable as DevicePackageManagement, with no interface.
      stepOperations.RegisterType<DevicePackageManagement>();
      stepOperations.RegisterType<DevicePackageManagementViewModel>().As<IDevicePackageManagementViewModel>();
      // Resolving IEnumerable<IValidator> yields these five registrations in this order, along
      // with any others, while a plain IValidator resolve yields only the last one registered. The
      // first two are created fresh per resolve; PairedDevicesValidator, ChannelRefValidator and
      // DeviceCredentialsValidator are shared singletons.
      stepOperations.RegisterType<SelsatiaDeviceValidator>().As<IValidator>();
      stepOperations.RegisterType<DeviceIntercomKeyValidator>().As<IValidator>();
      stepOperations.RegisterType<PairedDevicesValidator>().As<IValidator>().SingleInstance();
      // Keyed by ValidatorTypeEnum.DeviceSpecific, so it is only found through a keyed lookup for that
      // value (the commissioning's device-specific validation) and never through a plain IValidatorAsync resolve.
      stepOperations.RegisterType<PairedDevicesValidator.DeviceSpecificValidator>()
        .Keyed<IValidatorAsync>(ValidatorBase.ValidatorTypeEnum.DeviceSpecific);
      stepOperations.RegisterType<ChannelRefValidator>().As<IValidator>().SingleInstance();
      stepOperations.RegisterType<DeviceCredentialsValidator>().As<IValidator>().SingleInstance();

      // Firmware-update services are registered here. None of them is registered anywhere else in
      // this module, so this position affects only registration order, not which type is a
      // default.
      RegisterFirmwareUpdate(builder);

      // Navigation views follow the same Named<object> pattern, and their name strings must match
      // what navigation code looks up.
      builder.RegisterType<View.DeviceNavigationView>().Named<object>("DeviceNavigationView");
      builder.RegisterType<View.ChannelNavigationView>().Named<object>("ChannelNavigationView");
      builder.RegisterType<ViewModel.ChannelNavigationViewModel>().As<IChannelNavigationViewModel>();
      builder.RegisterType<View.ChannelRefNavigationView>().Named<object>("ChannelRefNavigationView");
      builder.RegisterType<ViewModel.ChannelRefNavigationViewModel>().As<IChannelRefNavigationViewModel>();

      // Each incarnator is told which sidebar view to use through the constructor parameter named
      // "sidebarViewName". Renaming that parameter breaks resolution at runtime, not at compile
      // time. The string value must match a registered Named view, as "SelsatiaDeviceSideBarView"
      // does above.
      builder.RegisterType<TileNavigationViewModelIncarnator<IDeviceNavigationViewModel, IPhysicalDeviceModel>>()
        .WithParameter(new NamedParameter("sidebarViewName", "SelsatiaDeviceSideBarView"))
        .As<IViewModelIncarnator<IDeviceNavigationViewModel, IPhysicalDeviceModel>>();
      builder.RegisterType<TileNavigationViewModelIncarnator<IAlarmComponentNavigationViewModel, IAlarmComponentModel>>()
        .WithParameter(new NamedParameter("sidebarViewName", "AlarmComponentSidebarView"))
        .As<IViewModelIncarnator<IAlarmComponentNavigationViewModel, IAlarmComponentModel>>();
      builder.RegisterType<TileNavigationViewModelIncarnator<IFunctionNavigationViewModel, IFunctionModel>>()
        .WithParameter(new NamedParameter("sidebarViewName", "FunctionSideBarView"))
        .As<IViewModelIncarnator<IFunctionNavigationViewModel, IFunctionModel>>();
      builder.RegisterType<TileNavigationViewModelIncarnator<IChannelNavigationViewModel, IChannelModel>>()
        .WithParameter(new NamedParameter("sidebarViewName", "ParameterHostSidebarView"))
        .As<IViewModelIncarnator<IChannelNavigationViewModel, IChannelModel>>();
      builder.RegisterType<TileNavigationViewModelIncarnator<IChannelRefNavigationViewModel, IChannelRefModel>>()
        .WithParameter(new NamedParameter("sidebarViewName", "ChannelRefSidebarView"))
        .As<IViewModelIncarnator<IChannelRefNavigationViewModel, IChannelRefModel>>();
      builder.RegisterType<DeviceNavigationViewModel>().As<IDeviceNavigationViewModel>();
      builder.RegisterType<FinalNavigationStepViewModelBase>().As<IFinalNavigationStepViewModelBase>();
      // The final navigation step uses its own incarnator type rather than the generic tile
      // incarnator, so it is not given a sidebarViewName parameter.
      builder.RegisterType<FinalNavigationStepViewModelBaseIncarnator>().As<IViewModelIncarnator<IFinalNavigationStepViewModelBase, IServiceObject>>();
      builder.RegisterType<View.AlarmComponentNavigationView>().Named<object>("AlarmComponentNavigationView");
      builder.RegisterType<AlarmComponentNavigationViewModel>().As<IAlarmComponentNavigationViewModel>();
      builder.RegisterType<View.FunctionNavigationView>().Named<object>("FunctionNavigationView");
      builder.RegisterType<FunctionNavigationViewModel>().As<IFunctionNavigationViewModel>();

      // Both plugins register the same service. An IEnumerable<IWorkInProgressPlugin> resolve
      // yields the firmware plugin first and the download plugin second, while a plain resolve
      // yields the download plugin.
      builder.RegisterType<FirmwareUpdate.FirmwareUpdateWorkInProgressPlugin>().As<IWorkInProgressPlugin>();
      builder.RegisterType<FirmwareUpdate.DownloadWorkInProgressPlugin>().As<IWorkInProgressPlugin>();

      // Singleton, so all consumers share one product-information service.
      builder.RegisterType<DiscoveredDeviceModelProductInformationService>().As<IProductInformationService>().SingleInstance();

      builder.RegisterType<DeviceDatapointReportService>().As<IModuleReportService>();

      // The channel service and data-point operations are singletons; DataPointService and the
      // channel view models below are created per resolve.
      builder.RegisterType<Channels.ChannelService>().As<IChannelService>().SingleInstance();
      builder.RegisterType<DataPointOperations>().As<IDataPointOperations>().SingleInstance();
      builder.RegisterType<DataPointService>().As<IDataPointService>();
      builder.RegisterType<ChannelViewModel>().As<IChannelViewModel>();
      builder.RegisterType<ObservableChannelCollectionByPredicate>().As<IObservableChannelCollectionByPredicate>();
      // The merge controller runs every registered merger after reading a device's project back.
      builder.RegisterType<ChannelMerger>().As<Core.Contracts.Projects.Merge.IProjectUserDataMerger>();

      // Attaches strongly typed ParserMetaData whose Model is IPhysicalDeviceModel. Consumers that
      // resolve through Meta<IDevicePairOperation, ParserMetaData> or Lazy with metadata can
      // filter by that model type without creating the operation.
      builder.RegisterType<DevicePairOperation>().As<IDevicePairOperation>().WithMetadata<ParserMetaData>(m => {
        m.For(s => s.Model, typeof(IPhysicalDeviceModel));
      });
      builder.RegisterType<DeviceCreateAndPairOperation>().As<IDeviceCreateAndPairOperation>();
      builder.RegisterType<DeviceDeleteOperation>().As<IDeviceDeleteOperation>();

      builder.RegisterType<ConnectDeviceDirectlyViewModel>().As<IConnectDeviceDirectlyViewModel>();
      builder.RegisterType<IntercomDeviceViewModel>().As<IIntercomDeviceViewModel>();
      builder.RegisterType<IntercomDeviceListViewModel>().As<IIntercomDeviceListViewModel>();
      builder.RegisterType<Selsatia.Sollemex.Modules.SelsatiaDevice.View.IntercomDeviceListViewDialog>().Named<System.Windows.Window>("SetupIntercomDialog");

      builder.RegisterType<DeviceIntercomService>().As<IDeviceIntercomService>();

      builder.RegisterType<DevicePackageFileRetriever>().As<IDevicePackageFileRetriever>();
      // Exposed as IStartable, so Autofac creates the handler and calls Start when the container
      // is built. SingleInstance makes that started instance the same one returned for
      // ICleanDevicesMembershipHandler.
      builder.RegisterType<CleanDevicesMembershipHandler>().As<ICleanDevicesMembershipHandler>().As<IStartable>().SingleInstance();
      builder.RegisterType<AfterPairDeviceOperationDeviceIntercom>().As<IAfterPairDeviceOperation>();
      // One type serves both the after-unpair and after-delete hooks. It is transient, so each
      // hook resolve gets its own instance.
      builder.RegisterType<AfterUnpairDeviceOperationDeviceIntercom>().As<IAfterUnpairDeviceOperation>().As<IAfterDeleteDeviceOperation>();
      builder.RegisterType<FeatureMasterDeviceService>().As<IFeatureMasterDeviceService>();
      // First of two IAdditionalCreateDeviceOperation registrations. The project-package one in
      // RegisterDevicePackageClasses comes later, so it is the plain-resolve default and is listed
      // second in an IEnumerable.
      builder.RegisterType<AdditionalCreateDeviceOperationFeatureMaster>().As<IAdditionalCreateDeviceOperation>();
      builder.RegisterType<DeviceTypeProvider>().As<IDeviceTypeProvider>();
      builder.RegisterType<MustHaveDeviceCertificateProvider>().As<IMustHaveDeviceCertificateProvider>();

      // Package service classes are registered before the parsers and factories. Both helpers run
      // after all of Load's own registrations.
      RegisterDevicePackageClasses(builder);
      RegisterDevicePackageParserStuff(builder);
      base.Load(builder);
    }

    /// <summary>
    /// Registers raw parsers keyed by int format version, then the factories that turn raw models
    /// into package models, then the raw models themselves. The keys are boxed ints, so lookups
    /// must pass an int. For example, ResolveKeyed&lt;IRawApplicationsParser&gt;(2) finds
    /// RawApplicationsParser_V2, but a key of 2L does not match.
    /// </summary>
    private void RegisterDevicePackageParserStuff(ContainerBuilder builder) {
      // Both versions-parsers are unkeyed. An IEnumerable resolve returns V0 then V1, and a plain
      // resolve returns V1.
      builder.RegisterType<RawVersionsParser_V0>().As<IRawVersionsParser>();
      builder.RegisterType<RawVersionsParser_V1>().As<IRawVersionsParser>();
      builder.RegisterType<RawApplicationsParser_V1>().Keyed<IRawApplicationsParser>(1);
      builder.RegisterType<RawApplicationsParser_V2>().Keyed<IRawApplicationsParser>(2);
      builder.RegisterType<RawDefinitionsParser_V2>().Keyed<IRawDefinitionsParser>(2);
      builder.RegisterType<RawDefinitionAlarmComponentsParser_V2>().Keyed<IRawElementsParserBase<RawDefinitionsModel.AlarmComponent>>(2);
      builder.RegisterType<RawDefinitionChannelsParser_V2>().Keyed<IRawElementsParserBase<RawDefinitionsModel.Channel>>(2);
      builder.RegisterType<RawDefinitionComponentsParser_V2>().Keyed<IRawElementsParserBase<RawDefinitionsModel.Component>>(2);
      // The channel-template element parser is keyed 1, while its sibling element parsers are
      // keyed 2. A keyed lookup for ComponentChannelTemplate must therefore use 1 to reach it.
      builder.RegisterType<RawDefinitionsChannelTemplateParser_V1>().Keyed<IRawElementsParserBase<RawDefinitionsModel.ComponentChannelTemplate>>(1);
      builder.RegisterType<RawDefinitionDatapointsParser_V2>().Keyed<IRawElementsParserBase<RawDefinitionsModel.DataPoint>>(2);
      builder.RegisterType<RawDefinitionSubTypesParser_V2>().Keyed<IRawElementsParserBase<RawDefinitionsModel.SubType>>(2);
      builder.RegisterType<RawDefinitionValuesParser_V2>().Keyed<IRawElementsParserBase<RawDefinitionsModel.Value>>(2);
      builder.RegisterType<RawDefinitionSlotsParser_V1>().Keyed<IRawDefinitionSlotsParser>(1);
      builder.RegisterType<RawDefinitionsComponentChannelDatapointParser_V2>().Keyed<IRawElementsParserBase<RawDefinitionsModel.ChannelDataPointTemplate>>(2);
      // Registered both unkeyed and under key 1, so it answers a plain resolve as well as a
      // versioned lookup.
      builder.RegisterType<RawDevicePlugInDescriptionParser_V1>().As<IRawDevicePlugInDescriptionParser>().Keyed<IRawDevicePlugInDescriptionParser>(1);
      builder.RegisterType<RawObvobexDeviceDefinitionParser_V1>().Keyed<IRawObvobexDeviceDefinitionParser>(1);
      builder.RegisterType<RawObvobexDeviceDefinitionParser_V2>().Keyed<IRawObvobexDeviceDefinitionParser>(2);
      // The same parser type is registered under keys 1 and 2, so definitions of either version
      // are handled by one implementation.
      builder.RegisterType<RawDeviceDefinitionParserV1>().Keyed<IRawDeviceDefinitionParser>(1);
      builder.RegisterType<RawDeviceDefinitionParserV1>().Keyed<IRawDeviceDefinitionParser>(2);
      builder.RegisterType<RawParameterChangeAttributesParser_V1>().Keyed<IRawParameterChangeAttributesParser>(1);
      builder.RegisterType<RawParameterParser_V1>().Keyed<IRawParameterParser>(1);
      builder.RegisterType<RawParameterSetParser_V1>().Keyed<IRawParameterSetParser>(1);
      builder.RegisterType<RawOrderParser_V1>().Keyed<IRawOrderParser>(1);
      builder.RegisterType<RawComponentParameterParser_V1>().Keyed<IRawComponentParameterParser>(1);
      builder.RegisterType<RawFunctionsParser_V1>().Keyed<IRawFunctionsParser>(1);
      builder.RegisterType<RawComponentsParser_V1>().Keyed<IRawComponentsParser>(1);
      builder.RegisterType<RawAlarmComponentsParser_V1>().Keyed<IRawAlarmComponentsParser>(1);
      builder.RegisterType<RawErrorsParser_V1>().Keyed<IRawErrorsParser>(1);
      // Transient with two interfaces, so the downloadable-packages parser and the release parser
      // are separate instances.
      builder.RegisterType<DownloadablePackagesParser_V1>().As<IDownloadablePackagesParser>().As<IReleaseParser>();
      builder.RegisterType<RawDualTecMappingsParser_V1>().Keyed<IRawDualTecMappingsParser>(1);
      builder.RegisterType<RawFeatureDefinitionsParser_V1>().Keyed<IRawFeatureDefinitionsParser>(1);
      builder.RegisterType<RawChannelMappingDefinitionsParser_V1>().Keyed<IRawChannelMappingDefinitionsParser>(1);

      // As<VersionsFactory>() exposes only the concrete type, so consumers must depend on
      // VersionsFactory itself rather than on an interface.
      builder.RegisterType<VersionsFactory>().As<VersionsFactory>();
      builder.RegisterType<ApplicationsFactory>().As<IApplicationsFactory>();
      builder.RegisterType<DefinitionsFactory>().As<IDefinitionsFactory>();
      // Each sub-factory is found by its closed generic interface, which pairs the built
      // definition type with its raw model element type.
      builder.RegisterType<DefinitionValueSubTypesFactory>().As<IDefinitionsSubFactory<ISubtypeDefinition, RawDefinitionsModel.SubType>>();
      builder.RegisterType<DefinitionValueTypesFactory>().As<IDefinitionsSubFactory<IValueDefinition, RawDefinitionsModel.Value>>();
      builder.RegisterType<DefinitionDatapointsFactory>().As<IDefinitionsSubFactory<IDataPointDefinition, RawDefinitionsModel.DataPoint>>();
      builder.RegisterType<DefinitionChannelsFactory>().As<IDefinitionsSubFactory<IChannelDefinition, RawDefinitionsModel.Channel>>();
      builder.RegisterType<DefinitionChannelTemplatesFactory>().As<IDefinitionsSubFactory<IChannelTemplateDefinition, RawDefinitionsModel.ComponentChannelTemplate>>();
      builder.RegisterType<DefinitionComponentsFactory>().As<IDefinitionsSubFactory<IComponentDefinition, RawDefinitionsModel.Component>>();
      builder.RegisterType<DefinitionAlarmComponentsFactory>().As<IDefinitionsSubFactory<AlarmComponent, RawDefinitionsModel.AlarmComponent>>();
      builder.RegisterType<DefinitionChannelDataPointTemplatesFactory>().As<IDefinitionChannelDataPointTemplatesFactory>();
      builder.RegisterType<DeviceIntreactionHintFactory>().As<IDeviceIntreactionHintFactory>();
      builder.RegisterType<ParameterChangeAttributesFactory>().As<IParameterChangeAttributesFactory>();
      builder.RegisterType<ParameterFactory>().As<IParameterFactory>();
      builder.RegisterType<ParameterSetFactory>().As<IParameterSetFactory>();
      builder.RegisterType<ParameterSetsFactory>().As<IParameterSetsFactory>();
      builder.RegisterType<ComponentOrderFactory>().As<IComponentOrderFactory>();
      builder.RegisterType<ComponentParameterFactory>().As<IComponentParameterFactory>();
      builder.RegisterType<ChannelsFactory>().As<IChannelsFactory>();
      builder.RegisterType<FeatureDefinitionsFactory>().As<IFeatureDefinitionsFactory>();
      // The mapping factory interface is closed over a mapping contract from the SyriTro module
      // and the local RawDualTecMappings model.
      builder.RegisterType<PackageDualTecMappingFactory>().As<IPackageModuleSpecificMappingFactory<Modules.SyriTro.Contracts.Mapping.IPackageDualTecMapping, RawDualTecMappings>>();
      builder.RegisterType<AlarmComponentsFactory>().As<IAlarmComponentsFactory>();
      builder.RegisterType<FunctionsFactory>().As<IFunctionsFactory>();
      builder.RegisterType<PackageFactory>().As<IPackageFactory>();
      builder.RegisterType<ComponentsFactory>().As<IComponentsFactory>();
      builder.RegisterType<ErrorsFactory>().As<IErrorsFactory>();
      builder.RegisterType<DefinitionSlotsFactory>().As<IDefinitionSlotsFactory>();

      // Raw models are transient self-registrations, so each resolve creates a fresh model and
      // separate parses do not share one.
      builder.RegisterType<RawObvobexDeviceDefinitionModel>();
      builder.RegisterType<RawApplicationsModel>();
      builder.RegisterType<RawDevicePlugInDescriptionModel>();
      builder.RegisterType<RawDefinitionsModel>();
      builder.RegisterType<RawDeviceDefinitionModel>();
      builder.RegisterType<RawAlarmComponentsModel>();
      builder.RegisterType<DownloadablePackage>().As<IDownloadablePackage>();
    }

    /// <summary>
    /// Most of these package collections and services are singletons, so the whole application sees
    /// one set of project, local, downloadable and discovered packages.
    /// </summary>
    private void RegisterDevicePackageClasses(ContainerBuilder builder) {
      builder.RegisterType<ProjectDevicePackageCollectionService>().As<IProjectDevicePackageCollectionService>().SingleInstance();
      builder.RegisterType<ProjectDevicePackageService>().As<IProjectDevicePackageService>();
      builder.RegisterType<ProjectDevicePackageFileMapping>().As<IProjectDevicePackageFileMapping>();
      builder.RegisterType<PackageDisplayInformation>().As<IPackageDisplayInformation>();
      builder.RegisterType<PackageDisplayInformationService>().As<IPackageDisplayInformationService>().SingleInstance();
      builder.RegisterType<DownloadableDevicePackageCollection>().As<IDownloadableDevicePackageCollection>().SingleInstance();
      builder.RegisterType<DiscoveredDevicePackageCollection>().As<IDiscoveredDevicePackageCollection>().SingleInstance();
      builder.RegisterType<ProjectDevicePackageCollection>().As<IProjectDevicePackageCollection>().SingleInstance();
      // Each of these two collections is one singleton behind two interfaces.
      // PreserveExistingDefaults keeps any earlier registration of those interfaces as the
      // default, so these answer plain resolves only when nothing was registered before them.
      builder.RegisterType<LocalDevicePackageCollection>().As<ILocalDevicePackageCollection>().As<ILocatableDevicePackageCollection>().SingleInstance().PreserveExistingDefaults();
      builder.RegisterType<MetaDataPackageCollection>().As<IMetaDataPackageCollection>().As<ILocalizedDevicePackageCollection>().SingleInstance().PreserveExistingDefaults();
      // Transient, so each consumer gets its own file-system watcher.
      builder.RegisterType<Universal.Helper.FileSystemWatcher>().As<Universal.Helper.IFileSystemWatcher>();
      builder.RegisterType<ErrorLocalizationService>().As<IErrorLocalizationService>().SingleInstance();
      builder.RegisterType<PackageDefinitionResolver>().As<IPackageDefinitionResolver>().SingleInstance();
      builder.RegisterType<PackageLocalizationResolver>().As<IPackageLocalizationResolver>().SingleInstance();
      builder.RegisterType<PackageService>().As<IPackageService>().SingleInstance();
      builder.RegisterType<LocalizationService>().As<ILocalizationService>().SingleInstance();
      builder.RegisterType<FeatureService>().As<IFeatureService>().SingleInstance();
      builder.RegisterType<PackageSignatureService>().As<IPackageSignatureService>().SingleInstance();
      builder.RegisterType<AvailableDevicePackageCollection>().As<IAvailableDevicePackageCollection>().SingleInstance();
      builder.RegisterType<FoundDevicePackageCollection>().As<IFoundDevicePackageCollection>().SingleInstance();
      builder.RegisterType<FirmwareUpdatePackageCollection>().As<IFirmwareUpdatePackageCollection>().SingleInstance();
      builder.RegisterType<MetaDataDevicePackageReferenceQueue>().As<IMetaDataDevicePackageReferenceQueue>().SingleInstance();
      // The same type is registered twice, once per interface, as separate transient
      // registrations. The create hook and the update hook therefore get different instances.
      builder.RegisterType<AdditionalCreateAndUpdateDeviceOperationProjectPackage>().As<IAdditionalCreateDeviceOperation>();
      builder.RegisterType<AdditionalCreateAndUpdateDeviceOperationProjectPackage>().As<IAdditionalUpdateDeviceOperation>();
      builder.RegisterType<ProjectPackageAdditionalOpenProjectOperation>().As<IAdditionalOpenProjectOperation>();
      builder.RegisterType<PackageDeviceInteractionHintService>().As<IPackageDeviceInteractionHintService>();
      builder.RegisterType<PackageParameterSetsModel>().As<IPackageParameterSetsModel>();
      builder.RegisterType<PackageParameterSetModel>().As<IPackageParameterSetModel>();
      builder.RegisterType<PackageParameterFinder>().As<IPackageParameterFinder>();
    }

    /// <summary>
    /// Registers the firmware-upload, XML-RPC, update and result-validation services, plus the
    /// configuration fetching and import-from-bus pieces.
    /// </summary>
    private void RegisterFirmwareUpdate(ContainerBuilder builder) {
      builder.RegisterType<DataApplicationLayerProvider>().As<IDataApplicationLayerProvider>();
      // The XML-RPC service is a singleton here. When the mock toggle is on, the later
      // XmlRpcMockup registration replaces it as the plain-resolve default.
      builder.RegisterType<XmlRpcFragmentedFirmwareMgmtService>().As<IXmlRpcFragmentedFirmwareMgmtService>().SingleInstance();

      // Registered before the toggle check. The mock branch registers FirmwareUploadServiceMockUp
      // afterwards, and that later registration wins a plain resolve, while
      // IEnumerable<IFirmwareUploadService> returns both.
      builder.RegisterType<FirmwareUploadService>().As<IFirmwareUploadService>();
      builder.RegisterType<DownloadPackageService>().As<IDownloadPackageService>().SingleInstance();

      // The toggle is read once, while Load runs. Changing it after the container is built does
      // not alter these registrations.
      if(Universal.FeatureToggles.FeatureToggle.Instance["mockFirmwareUpdateService"]) {
        builder.RegisterType<FirmwareUploadServiceMockUp>().As<IFirmwareUploadService>();
        // FirmwareUpdateService is registered identically in both branches. Only the upload,
        // result-validation and XML-RPC services differ.
        builder.RegisterType<FirmwareUpdateService>().As<IFirmwareUpdateService>().SingleInstance();
        builder.RegisterType<FirmwareUpdateResultValidationServiceMockUp>().As<IFirmwareUpdateResultValidationService>();
        // The mock is transient, so each resolve gets a new XmlRpcMockup instead of the single
        // shared real service.
        builder.RegisterType<XmlRpcMockup>().As<IXmlRpcFragmentedFirmwareMgmtService>();
      } else {
        builder.RegisterType<FirmwareUpdateService>().As<IFirmwareUpdateService>().SingleInstance();

        builder.RegisterType<FirmwareUpdateResultValidationService>().As<IFirmwareUpdateResultValidationService>();
      }

      // Transient. Each Func<IFirmwareUpdateValidationResult> call, as in the result-validation
      // mock, creates a new result object.
      builder.RegisterType<FirmwareUpdateValidationResult>().As<IFirmwareUpdateValidationResult>();

      // The configuration fetcher is shared, while the result objects and the datapoint observer
      // are created fresh per resolve.
      builder.RegisterType<ConfigurationFetcherService>().As<IConfigurationFetcherService>().SingleInstance();
      builder.RegisterType<ConfigurationToProjectResult>().As<IConfigurationToProjectResult>();
      builder.RegisterType<ConfigurationDateResult>().As<IConfigurationDateResult>();
      builder.RegisterType<ConfigurationDatapointObserver>().As<IConfigurationDatapointObserver>();

      builder.RegisterType<ImportFromBusConfigurationProcessingViewModel>().As<IImportFromBusConfigurationProcessingViewModel>();
      // The processing view is exposed as a Named UserControl, so it must be resolved as
      // UserControl under this exact name.
      builder.RegisterType<View.ImportFromBusConfigurationProcessingView>().Named<UserControl>("ImportFromBusConfigurationProcessingView");
    }

    /// <summary>
    /// Simulated upload, registered only when the mock toggle is on. It drives the progress value
    /// and otherwise does nothing.
    /// </summary>
    internal class FirmwareUploadServiceMockUp : IFirmwareUploadService {
      /// <summary>
      /// catalogItem, deviceId and discoveredDeviceModel are ignored. The method adds 1 to
      /// progress.Value a hundred times, pausing 10 ms after each step, which takes at least one
      /// second. The additions are relative to the current value, so a start of 0 ends at 100 and a
      /// start of 20 ends at 120. A null progress throws at the first step.
      /// </summary>
      public async Task UploadAsync(IPackageDeviceModel catalogItem, string deviceId, Core.Contracts.Discovery.IDiscoveredDeviceModel discoveredDeviceModel, IProgress progress)
      {
          for (int i = 0; i < 100; i++)
          {
              progress.Value = progress.Value + 1;
              await Task.Delay(10);
          }
          // After the progress has finished advancing, the method waits another 5 s before it
          // returns.
          await Task.Delay(5000);
      }
    }

    /// <summary>
    /// Simulated result validation, registered only when the mock toggle is on. It reports a result
    /// at once without looking for a device.
    /// </summary>
    internal class FirmwareUpdateResultValidationServiceMockUp : IFirmwareUpdateResultValidationService {
      /// <summary>
      /// Autofac supplies the Func as a factory that resolves IFirmwareUpdateValidationResult on
      /// each call. Because that result is registered transient, each call yields a new object.
      /// </summary>
      public FirmwareUpdateResultValidationServiceMockUp(Func<IFirmwareUpdateValidationResult> createFirmwareUpdateValidationResult) {
        this.createFirmwareUpdateValidationResult = createFirmwareUpdateValidationResult;
      }

      public Task<IFirmwareUpdateValidationResult> WaitForDevice(IPackageDeviceModel targetPackage, 
                                                                 System.Threading.CancellationTokenSource cancellationTokenSource, 
                                                                 IProgress discoveryProgress, 
                                                                 int deviceHealthyTimeout, 
                                                                 string deviceDescriptionUrl, 
                                                                 string deviceId, 
                                                                 Task deviceIsEnteringConfigurationDelay = null) {
        // Returns an already completed task. The package, cancellation source, progress, timeout,
        // URL, device id and delay task are all ignored, so the method neither waits nor observes
        // cancellation.
        return Task.FromResult(createFirmwareUpdateValidationResult());
      }

      private readonly Func<IFirmwareUpdateValidationResult> createFirmwareUpdateValidationResult;
    }

    /// <summary>
    /// Simulated XML-RPC upload: it adds 10 to the progress every 500 ms until the value reaches
    /// 100, then always reports ResetNotRequired (success). From 0 that takes 10 steps, about 5 s. If the progress
    /// already starts at 100 or more, it returns at once.
    /// </summary>
    internal class XmlRpcMockup : IXmlRpcFragmentedFirmwareMgmtService {

      /// <summary>
      /// url, credentials and devicePackage are unused, and there is no cancellation. The delay
      /// follows each increment, including the last, so 500 ms still pass after the value reaches
      /// 100. A start of 95 takes one step to 105 and returns after one delay.
      /// </summary>
      public async Task<FirmwareUpdateResult> UploadFirmwareAsync(Uri url, System.Net.ICredentials credentials, IDevicePackage devicePackage, IProgress progress) {
        while (progress.Value < 100) {
          progress.Value += 10;

          await Task.Delay(TimeSpan.FromMilliseconds(500));
        }

        return FirmwareUpdateResult.ResetNotRequired;
      }
    }
  }
}

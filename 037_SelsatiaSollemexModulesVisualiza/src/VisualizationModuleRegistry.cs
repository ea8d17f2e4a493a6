/*
 * Autofac module that registers the visualization module's services, view models, views, parsers,
 * validators, duplication operations and user-data mergers with the container. Load first
 * registers the module class and its required entities, then the shared services and view models,
 * and then calls helpers for parsers, project-scope settings, trade tiles, duplication operations
 * and mergers. Lifetimes differ per registration: several services and the elements collection are
 * single instances, most view models get a new instance on each resolve, and two access view
 * models are externally owned, so the container does not dispose them.
 */
using Autofac;
using Autofac.Core;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Licensing;
using Selsatia.Sollemex.Core.Contracts.Operations;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Projects.Merge;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings.ViewModels;
using Selsatia.Sollemex.Core.Contracts.User.Model;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.AssociationsModels;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts.Model;
using Selsatia.Sollemex.Modules.Visualization.Contracts.Models;
using Selsatia.Sollemex.Modules.Visualization.Contracts.Service;
using Selsatia.Sollemex.Modules.Visualization.Contracts.ViewModels;
using Selsatia.Sollemex.Modules.Visualization.Contracts.ViewModels.VisuAccess;
using Selsatia.Sollemex.Modules.Visualization.Converter;
using Selsatia.Sollemex.Modules.Visualization.Models;
using Selsatia.Sollemex.Modules.Visualization.Models.Functions;
using Selsatia.Sollemex.Modules.Visualization.Operations;
using Selsatia.Sollemex.Modules.Visualization.Operations.Merger.Function;
using Selsatia.Sollemex.Modules.Visualization.Parser;
using Selsatia.Sollemex.Modules.Visualization.Parser.Functions;
using Selsatia.Sollemex.Modules.Visualization.Service;
using Selsatia.Sollemex.Modules.Visualization.ViewModels;
using Selsatia.Sollemex.Modules.Visualization.ViewModels.Functions;
using Selsatia.Sollemex.Modules.Visualization.ViewModels.Trades;
using Selsatia.Sollemex.Modules.Visualization.ViewModels.VisuAccess;
using Selsatia.Sollemex.Modules.Visualization.Validator;
using Selsatia.Sollemex.Modules.Visualization.Views;
using Selsatia.Sollemex.Modules.Visualization.Views.Functions;
using Selsatia.Sollemex.Modules.Visualization.Views.Trades;
using Selsatia.Sollemex.Universal.Types;
using System;

namespace Selsatia.Sollemex.Modules.Visualization
{
    /// <summary>
    /// Derives from Autofac's Module, so adding it to a container builder runs Load. The private
    /// RegisterModule helper below only registers this module's own types despite its name.
    /// </summary>
    public class VisualizationModuleRegistry : Module
    {
        /// <summary>
        /// Constructor parameter name for the settings key; the settings repository and the
        /// settings entity parser both get "VisualizationSettings" under it, so both are bound to
        /// the same key.
        /// </summary>
        private const string SettingsId = "settingsId";

        /// <summary>
        /// Autofac calls this once when the module is added to a builder; the registrations only
        /// take effect when the container is built.
        /// </summary>
        protected override void Load(ContainerBuilder builder)
        {
            RegisterModule(builder);
            builder.RegisterType<DatapointviewViewModel>()
                .As<IDatapointviewViewModel>();
            builder.RegisterType<FunctionsLibraryTab>();
            builder.RegisterType<FunctionsLibraryTabViewModel>().As<IFunctionsLibraryTabViewModel>();
            builder.RegisterType<FunctionSidebarViewModel>().As<IFunctionSidebarViewModel>();
            builder.RegisterType<FunctionModelFactory>().As<IFunctionModelFactory>();
            // One FunctionService instance backs both IFunctionService and IFreeChannelService, so
            // both interfaces share the same object and its state.
            builder.RegisterType<FunctionService>()
                .As<IFunctionService>()
                .As<IFreeChannelService>()
                .SingleInstance();
            builder.RegisterType<EntityAutoWireChannelService>()
                .As<IEntityAutoWireChannelService>()
                .SingleInstance();
            builder.RegisterType<TradeService>()
                .As<ITradeService>()
                .SingleInstance();
            builder.RegisterType<VisuLibraryDeviceViewModel>()
                .As<IVisuLibraryDeviceViewModel>();
            builder.RegisterType<FunctionTileViewModel>().As<IFunctionTileViewModel>();
            // Registered by name as Object, so it is found by the string key rather than by its
            // type.
            builder.RegisterType<FunctionSideBarView>().Named<Object>("FunctionSideBarView");
            // All three validators register as IValidator, so resolving IEnumerable<IValidator>
            // yields each of them; each is a single instance.
            builder.RegisterType<FunctionDatapointValidator>()
                .As<IValidator>()
                .SingleInstance();
            builder.RegisterType<FunctionChannelValidator>()
                .As<IValidator>()
                .SingleInstance();
            builder.RegisterType<FunctionHostValidator>()
                .As<IValidator>()
                .SingleInstance();
            // DatapointviewModel and ProfileModel are also exposed as IServiceObject, so a
            // collection resolve of IServiceObject includes both, each as a new instance.
            builder.RegisterType<DatapointviewModel>()
                .As<IDatapointviewModel>()
                .As<IServiceObject>();
            builder.RegisterType<ProfileModel>()
                .As<IProfileModel>()
                .As<IServiceObject>();
            builder.RegisterType<ProfileService>()
                .As<IProfileService>();
            builder.RegisterType<VisualizationDataPointUsedByController>()
                .As<IDataPointUsedByController>();
            builder.RegisterType<TradeToSmartIndexConverter>()
                .As<ITradeToSmartIndexConverter>();
            builder.RegisterType<VisualizationElementsCollection>()
                .As<IVisualizationElementsCollection>()
                .SingleInstance();
            builder.RegisterType<AdditionalCreateDeviceOperationSetVisuMaster>()
                .As<IAdditionalCreateDeviceOperation>();
            builder.RegisterType<VisualizationDeviceService>()
                .As<IVisualizationDeviceService>();
            builder.RegisterType<VisualizationCommissioningPlugIn>()
                .As<ICommissioningPlugIn>();
            builder.RegisterType<VisuUserSelectionObserver>()
                .As<IVisuUserSelectionObserver>()
                .SingleInstance();
            builder.RegisterType<VisuUserAccessListViewModel>()
                .As<IVisuUserAccessListViewModel>()
                .SingleInstance();
            // ExternallyOwned means the container never disposes these instances, and whoever
            // resolves them owns their lifetime.
            builder.RegisterType<VisuUserLocationAccessViewModel>()
                .As<IVisuUserLocationAccessViewModel>()
                .ExternallyOwned();
            builder.RegisterType<VisuUserFunctionAccessViewModel>()
                .As<IVisuUserFunctionAccessViewModel>()
                .ExternallyOwned();
            // ChannelAssignmentViewModel is registered twice under different interfaces, each
            // pinning a constructor: this one takes a channel model, the localization service and
            // a factory for a default channel name provider.
            builder.RegisterType<ChannelAssignmentViewModel>()
                .As<IChannelAssignmentViewModel>()
                .UsingConstructor(typeof(IChannelModel),
                                    typeof(ILocalizationService),
                                    typeof(Func<IChannelModel, ILocalizedDefaultChannelNameProvider<IChannelModel>>));

            // The non-model variant uses the (String, int, Boolean) constructor; these are plain
            // values, so they must be given as resolve parameters unless the container has
            // registrations for them.
            builder.RegisterType<ChannelAssignmentViewModel>()
                .As<IChannelAssignmentNonModelViewModel>()
                .UsingConstructor(typeof(String),
                                    typeof(int),
                                    typeof(Boolean));
            // Registered as the default IDeviceFeatureLicenseService and also keyed by
            // DeviceFeatureLicenseContextType.Functions, so a keyed lookup can select it by
            // license context.
            builder.RegisterType<DeviceFunctionsQuantityLicenseService>()
                .As<IDeviceFeatureLicenseService>()
                .Keyed<IDeviceFeatureLicenseService>(DeviceFeatureLicenseContextType.Functions);

            builder.RegisterType<FunctionSidebarHelpCollection>()
                .As<IFunctionSidebarHelpCollection>()
                .SingleInstance();

            builder.RegisterType<FunctionSidebarHelpProvider>()
                .As<IFunctionSidebarHelpProvider>();

            // The helpers run after the shared services; order only matters where one service has
            // several registrations, in which case Autofac makes the last one the default.
            RegisterParser(builder);
            RegisterProjectScope(builder);
            RegisterTiles(builder);
            RegisterDuplicationOperations(builder);
            RegisterMergers(builder);
        }

        /// <summary>
        /// Registers four IProjectUserDataMerger implementations and transient helpers for
        /// retrieving functions, associations and datapoint views, patching ids and association
        /// links, and removing existing functions.
        /// </summary>
        private void RegisterMergers(ContainerBuilder builder)
        {
            // The project user-data merge controller runs every IProjectUserDataMerger; these
            // run when the device is the visualization master.
            builder.RegisterType<FunctionMerger>().As<IProjectUserDataMerger>();
            builder.RegisterType<SmartIndexMerger>().As<IProjectUserDataMerger>();
            builder.RegisterType<VisuAccessMerger>().As<IProjectUserDataMerger>();
            builder.RegisterType<VisualizationElementMerger>().As<IProjectUserDataMerger>();

            // Without a lifetime setting each helper is created anew on every resolve.
            builder.RegisterType<FunctionRetriever>().As<IFunctionRetriever>();
            builder.RegisterType<IdPatcher>().As<IIdPatcher>();
            builder.RegisterType<AssociationRetriever>().As<IAssociationRetriever>();
            builder.RegisterType<AssociationLinkPatcher>().As<IAssociationLinkPatcher>();
            builder.RegisterType<DatapointViewRetriever>().As<IDatapointViewRetriever>();
            builder.RegisterType<ExistingFunctionsRemover>().As<IExistingFunctionsRemover>();
        }

        /// <summary>
        /// Each duplication operation carries DuplicateMetaData with the entity Category and the
        /// model interface, so an operation can be chosen for a given entity type by its metadata.
        /// </summary>
        private void RegisterDuplicationOperations(ContainerBuilder builder)
        {
            // The two WithMetadata calls add separate properties, Category and Model, to one
            // metadata set; the second does not replace the first.
            builder.RegisterType<FunctionDuplicateOperation>()
                .As<IAssociationDuplicateOperation>()
                .WithMetadata<DuplicateMetaData>(m =>
                    m.For(s => s.Category, EntityType.Function))
                .WithMetadata<DuplicateMetaData>(m =>
                    m.For(s => s.Model, typeof(IFunctionModel)));

            builder.RegisterType<FunctionTimerDuplicationOperation>()
                .As<IAssociationDuplicateOperation>()
                .WithMetadata<DuplicateMetaData>(m =>
                    m.For(s => s.Category, EntityType.Timer))
                .WithMetadata<DuplicateMetaData>(m =>
                    m.For(s => s.Model, typeof(IFunctionTimerModel)));

            // The nested auto-wired channel operation is only keyed by
            // DataAssignmentType.AutoWired, with no metadata and no unkeyed service, so it is
            // reached only by keyed lookup and is absent from the collection of association
            // operations.
            builder.RegisterType<FunctionTimerDuplicationOperation.AutoWiredChannelDuplicationOperation>()
                .Keyed<IAssociationDuplicateOperation>(DataAssignmentType.AutoWired);

            // Datapoint views go through parent-child duplication rather than association
            // duplication, tagged with the DatapointView category and IDatapointviewModel.
            builder.RegisterType<DatapointviewModelDuplicationOperation>()
                .As<IParentChildDuplicateOperation>()
                .WithMetadata<DuplicateMetaData>(m =>
                    m.For(s => s.Category, EntityType.DatapointView))
                .WithMetadata<DuplicateMetaData>(m =>
                    m.For(s => s.Model, typeof(IDatapointviewModel)));
        }

        /// <summary>
        /// VisualizationModule is a single instance, so every resolve shares one object;
        /// VisualizationRequiredEntities is added to the IModuleRequiredEntities services.
        /// </summary>
        private void RegisterModule(ContainerBuilder builder)
        {
            builder.RegisterType<VisualizationModule>().SingleInstance();
            builder.RegisterType<VisualizationRequiredEntities>().As<IModuleRequiredEntities>();
        }

        /// <summary>
        /// Parsers are tagged with ParserMetaData naming the entity category they handle and their
        /// model type; the function parser uses a helper that also takes the association model
        /// type.
        /// </summary>
        private void RegisterParser(ContainerBuilder builder)
        {
            // Function models and their association models are transient, so each resolve gives a
            // new instance.
            builder.RegisterType<FunctionAssociationModel>().As<IAssociationModel<IFunctionModel>>();
            builder.RegisterType<FunctionModel>().As<IFunctionModel>();

            builder.RegisterAssociationCapableParser<FunctionModelParser>(
                EntityType.Function,
                typeof(FunctionModel),
                typeof(FunctionAssociationModel));

            builder.RegisterType<DatapointviewModelParser>()
                .As<IEntityParser>()
                .WithMetadata<ParserMetaData>(m => m.For(s => s.Category, EntityType.DatapointView))
                .WithMetadata<ParserMetaData>(m => m.For(s => s.Model, typeof(DatapointviewModel)));

            // ProfileModelParser takes the general TypedElement category, with ProfileModel as its
            // model.
            builder.RegisterType<ProfileModelParser>()
                .As<IEntityParser>()
                .WithMetadata<ParserMetaData>(m => m.For(s => s.Category, EntityType.TypedElement))
                .WithMetadata<ParserMetaData>(m => m.For(s => s.Model, typeof(ProfileModel)));
        }

        /// <summary>
        /// Wires the visualization application settings: a repository bound to the
        /// "VisualizationSettings" key, a view model shared across three project-scope interfaces,
        /// its item control, a model factory and an entity parser.
        /// </summary>
        private void RegisterProjectScope(ContainerBuilder builder)
        {
            builder.RegisterType<ApplicationSettingsRepository<IVisualizationApplicationSettingsModel>>()
                .WithParameter(new NamedParameter(SettingsId, "VisualizationSettings"))
                .As<IApplicationSettingsRepository<IVisualizationApplicationSettingsModel>>();

            // As a single instance, the settings view model resolved through any of its three
            // interfaces, or as IVisualizationSettingsViewModel, is the same object.
            builder.RegisterType<VisualizationSettingsViewModel>().As<IVisualizationSettingsViewModel>().As<IProjectScopeApplicationSettingViewModel>().As<IProjectScopeItemViewModel>().SingleInstance();
            builder.RegisterType<VisualizationSettingsItemControl>().As<IProjectScopeSettingView>();

            builder.RegisterType<VisualizationSettingsModelFactory>()
                .As<IApplicationSettingsModelFactory<IVisualizationApplicationSettingsModel>>();

            // The parser is registered under the ProjectSetting category of the projectsettings
            // entries it reads, while its Model metadata names VisualizationProjectSettingModel.
            builder.RegisterType<ApplicationSettingsEntityParser<IVisualizationApplicationSettingsModel>>()
                .WithParameter(new NamedParameter(SettingsId, "VisualizationSettings"))
                .As<IEntityParser>()
                .WithMetadata<ParserMetaData>(
                    m => m.For(s => s.Category, EntityType.ProjectSetting))
                .WithMetadata<ParserMetaData>(
                    m => m.For(s => s.Model, typeof(VisualizationProjectSettingModel)));
        }

        /// <summary>
        /// Registers the trade tile, its view models and the trade list view.
        /// </summary>
        private void RegisterTiles(ContainerBuilder builder)
        {
            // TradeTile is registered only as its own type and pinned to the (ITradeTileViewModel,
            // ITileviewDefinition) constructor.
            builder.RegisterType<TradeTile>()
                .UsingConstructor(typeof(ITradeTileViewModel), typeof(ITileviewDefinition));
            // Also exposed as IQuickNavigationItemViewModel, so it joins any collection of quick
            // navigation items resolved from the container.
            builder.RegisterType<TradeTileViewModel>()
                .As<ITradeTileViewModel>()
                .As<IQuickNavigationItemViewModel>();
            builder.RegisterType<TradeViewModel>()
                .As<ITradeViewModel>();
            builder.RegisterType<TradeListViewModel>().As<ITradeListViewModel>();
            // Named Object registration like FunctionSideBarView, found by the "TradeListView"
            // key.
            builder.RegisterType<TradeListView>().Named<Object>("TradeListView");
        }
    }
}

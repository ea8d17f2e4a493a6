/*
 * Registers the logic editor's services, entity parsers, view models, views and node engine parts
 * with an Autofac container when the module is loaded. Load first wires report, page and parser
 * types, then view models and views, then controllers and validators, and last builds a few engine
 * objects by hand and registers them as ready instances. One settings repository is registered
 * under a name and handed to several view models through parameter resolvers, so they all share
 * that one singleton. Types without SingleInstance get a new instance on every resolve, while
 * those marked SingleInstance or registered as instances are shared for the container's lifetime.
 */
using Autofac;
using Autofac.Features.Indexed;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.ChangeLog;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Licensing;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings.ViewModels;
using Selsatia.Sollemex.Core.Contracts.Reports;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Universal.Interfaces.Core;
using Selsatia.Sollemex.Universal.Types;
using Sollemex.LogicModule.Editor.Contracts.Public;
using Sollemex.LogicModule.Editor.Controller;
using Sollemex.LogicModule.Editor.Controller.Container;
using Sollemex.LogicModule.Editor.Controller.Library;
using Sollemex.LogicModule.Editor.Engine;
using Sollemex.LogicModule.Editor.Factorys;
using Sollemex.LogicModule.Editor.Licensing;
using Sollemex.LogicModule.Editor.Models;
using Sollemex.LogicModule.Editor.Reports;
using Sollemex.LogicModule.Editor.Simulation;
using Sollemex.LogicModule.Editor.UiElements.Validation;
using Sollemex.LogicModule.Editor.Utility;
using Sollemex.LogicModule.Editor.ViewModels;
using Sollemex.LogicModule.Editor.ViewModels.Container;
using Sollemex.LogicModule.Editor.Views;
using LogicModule.Engine.Core;
using LogicModule.ObjectModel;
using LogicModule.ObjectModel.TypeSystem;
using LogicModule.ObjectModel.TypeSystem.Registration;
using IDataPointService = LogicModule.ObjectModel.IDataPointService;
using Microsoft.Practices.ServiceLocation;
using Prism.Modularity;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Windows;
// ReSharper disable UnusedType.Global
// ReSharper disable UnusedMember.Global

namespace Sollemex.LogicModule.Editor
{
    /// <summary>
    /// Registry for all contained logic editor services, view models and views.
    /// </summary>
    public class LogicEditorModuleRegistry: Autofac.Module
    {
        /// <summary>
        /// Public registration name for the tile view, so code outside this module can use the same
        /// string.
        /// </summary>
        public const string LogicEditorTileView = "LogicEditorTileView";
        /// <summary>
        /// Name of the settings repository registration. The same constant is used when registering
        /// the repository and in the parameter resolvers of the view models, so all of these uses
        /// must keep matching.
        /// </summary>
        const string LogicEditorSettingsRepository = "LogicEditorTileSettingsModelProvider";
        /// <summary>
        /// Registration name under which LogicPageManagementView can be resolved as a plain object.
        /// </summary>
        const string LogicEditorContainer = "LogicEditorContainer";

        public LogicEditorModuleRegistry():base()
        {
        }

        /// <summary>
        /// We need to register all components that we own and want to expose. There is a naming convention for some of the
        /// services used by the overall file editor.
        /// <para>
        /// RegisterType&lt;ConcreteComponent&gt;().As&lt;InterfaceExposedAsServiceComponent&gt;()
        /// </para>
        /// </summary>
        /// <param name="builder">builder to use when registering service components</param>
        protected override void Load(ContainerBuilder builder)
        {
            // Without a lifetime modifier these report types are created fresh on every resolve.
            // Only the generic report source factory below is shared.
            builder.RegisterType<LogicModuleReportService>().As<IModuleReportService>();
            builder.RegisterType<DiagramReportSource>().As<IDiagramReportSource>();
            builder.RegisterType<LogicGenericReportSourceFactory>().As<ILogicGenericReportSourceFactory>().SingleInstance();

            // The page factory and the extra open-project step are per-resolve instances.
            builder.RegisterType<LogicPageFactory>().As<ILogicPageFactory>();
            builder.RegisterType<LogicModuleAdditionalOpenProjectOperation>().As<IAdditionalOpenProjectOperation>();
            // Registered as itself only, so it can be resolved by its concrete type.
            builder.RegisterType<LogicEditorModule>();

            // LogicNodeViewModelFactory asks the locator for Func<NodeMetadataModel, ILogicApplicationEntryPoint, INodeModel,
            // LogicNodeViewModel>: the node gets its diagram and its simulation facade later, as in the factory's fallback.
            builder.RegisterType<LogicNodeViewModel>().AsSelf().As<ILogicNodeViewModel>()
                .WithParameter(new TypedParameter(typeof(ILogicDiagramViewModel), null)).WithParameter(new TypedParameter(typeof(INodeFacade), null));
            // LogicPageModel is registered as itself, with a new instance on every resolve.
            builder.RegisterType<LogicPageModel>();
            // One registration serves two services, IDeviceTileModel and IServiceObject, with a
            // new tile model on every resolve.
            builder.RegisterType<DeviceTileModel>().As<IDeviceTileModel>().As<IServiceObject>();

            const string typeId = @"LogicEditorSettings";
            // The repository reads settings under the id "LogicEditorSettings" and is one
            // singleton, reachable both as the default repository service and under the name in
            // LogicEditorSettingsRepository. Passing typeId to the parser on the next line keeps
            // the repository and the parser on the same settings id.
            builder.RegisterType<ApplicationSettingsRepository<IApplicationSettingsModel>>().WithParameter("settingsId", typeId).As<IApplicationSettingsRepository<IApplicationSettingsModel>>().Named<IApplicationSettingsRepository<IApplicationSettingsModel>>(LogicEditorSettingsRepository).SingleInstance();
            builder.RegisterType<ApplicationSettingsEntityParser<IApplicationSettingsModel>>().WithParameter("settingsId", typeId).As<IEntityParser>().WithMetadata<ParserMetaData>(m => m.For(s => s.Category, EntityType.ProjectSetting)).WithMetadata<ParserMetaData>(m => m.For(s => s.Model, typeof(ProjectSettingModel)));
            // Each IEntityParser carries two metadata values, the entity category it handles and
            // the model type it produces. A consumer can pick the right parser by this metadata,
            // while resolving a single IEntityParser without metadata yields the last one
            // registered in Autofac.
            builder.RegisterType<LogicPageParser>().As<IEntityParser>().WithMetadata<ParserMetaData>(m => m.For(s => s.Category, EntityType.LogicPage)).WithMetadata<ParserMetaData>(m => m.For(s => s.Model, typeof(LogicPageModel)));
            builder.RegisterType<DeviceTileParser>().As<IEntityParser>().WithMetadata<ParserMetaData>(m => m.For(s => s.Category, EntityType.DeviceTile)).WithMetadata<ParserMetaData>(m => m.For(s => s.Model, typeof(DeviceTileModel)));

            // The connection, node, logic model and file container parsers follow the same
            // category-and-model pattern as the page and tile parsers above.
            builder.RegisterType<LogicConnectionParser>().As<IEntityParser>().WithMetadata<ParserMetaData>(m => m.For(s => s.Category, EntityType.LogicConnection)).WithMetadata<ParserMetaData>(m => m.For(s => s.Model, typeof(ConnectionModel)));
            builder.RegisterType<LogicNodeParser>().As<IEntityParser>().WithMetadata<ParserMetaData>(m => m.For(s => s.Category, EntityType.LogicNode)).WithMetadata<ParserMetaData>(m => m.For(s => s.Model, typeof(NodeModel)));
            builder.RegisterType<LogicModelParser>().As<IEntityParser>().WithMetadata<ParserMetaData>(m => m.For(s => s.Category, EntityType.Logic)).WithMetadata<ParserMetaData>(m => m.For(s => s.Model, typeof(LogicModel)));
            builder.RegisterType<FileContainerParser>().As<IEntityParser>().WithMetadata<ParserMetaData>(m => m.For(s => s.Category, EntityType.FileContainer)).WithMetadata<ParserMetaData>(m => m.For(s => s.Model, typeof(FileContainerModel)));

            // LogicModel is exposed as ILogicModel and as IServiceObject, in the same way as the
            // device tile model.
            builder.RegisterType<LogicModel>().As<ILogicModel>().As<IServiceObject>();
            // Lists the entities the module needs. A new instance is created per resolve.
            builder.RegisterType<LogicEditorRequiredEntities>().As<IModuleRequiredEntities>();

            // Library
            builder.RegisterType<ObservableCollection<ITreeItem>>()
                .UsingConstructor();

            // view models and associated types
            // ReSharper disable once AssignNullToNotNullAttribute
            builder.RegisterType<LogicPageManagementViewModel>().WithParameter(((parameter, context) => parameter.ParameterType == typeof(IApplicationSettingsRepository<IApplicationSettingsModel>)), (parameter, context) => context.ResolveNamed<IApplicationSettingsRepository<IApplicationSettingsModel>>(LogicEditorSettingsRepository)).As<ILogicPageManagementViewModel>();
            // Pins the constructor that takes only the tile view model, and because the tile is
            // ExternallyOwned, Autofac never disposes it. Whoever resolves it must handle its
            // cleanup.
            builder.RegisterType<LogicTile>().UsingConstructor(typeof(ILogicTileViewModel)).ExternallyOwned();
            // The tile view model is also offered as a quick navigation item, with a new instance
            // on every resolve.
            builder.RegisterType<LogicTileViewModel>().As<ILogicTileViewModel>().As<IQuickNavigationItemViewModel>();
            // ReSharper disable once AssignNullToNotNullAttribute
            builder.RegisterType<LogicDiagramViewModel>().WithParameter(((parameter, context) => parameter.ParameterType == typeof(IApplicationSettingsRepository<IApplicationSettingsModel>)), (parameter, context) => context.ResolveNamed<IApplicationSettingsRepository<IApplicationSettingsModel>>(LogicEditorSettingsRepository)).As<ILogicDiagramViewModel>();

            // The simulation view model is created per resolve.
            builder.RegisterType<LogicSimulationViewModel>().As<ILogicSimulationViewModel>();
            // The logic application's entry of the project scope settings, on the logic editor's settings.
            builder.RegisterType<LogicEditorSettingsViewModel>().WithParameter(((parameter, context) => parameter.ParameterType == typeof(IApplicationSettingsRepository<IApplicationSettingsModel>)), (parameter, context) => context.ResolveNamed<IApplicationSettingsRepository<IApplicationSettingsModel>>(LogicEditorSettingsRepository)).As<ILogicEditorSettingsViewModel>().As<IProjectScopeApplicationSettingViewModel>().As<IProjectScopeItemViewModel>().SingleInstance();
            // The settings control is the view for the project scope settings entry registered
            // above.
            builder.RegisterType<LogicEditorSettingsItemControl>().As<IProjectScopeSettingView>();
            // The page library bar view model is created fresh on every resolve.
            builder.RegisterType<LogicPageLibraryBarViewModel>().As<ILogicPageLibraryBarViewModel>();

            // The incarnators are closed over the view model interfaces, and each is reachable
            // both through the general IViewModelIncarnator service and through its page-specific
            // interface.
            builder.RegisterType<LogicPageManagementViewModelIncarnator<ILogicPageManagementViewModel>>().As<IViewModelIncarnator<ILogicPageManagementViewModel>>().As<ILogicPageManagementViewModelIncarnator<ILogicPageManagementViewModel>>();
            builder.RegisterType<LogicPageViewModelIncarnator<ILogicDiagramViewModel>>().As<IViewModelIncarnator<ILogicDiagramViewModel>>().As<ILogicPageViewModelIncarnator<ILogicDiagramViewModel>>();

            // Page view models and their collection factory are per-resolve instances.
            builder.RegisterType<LogicPageViewModel>().As<ILogicPageViewModel>();
            builder.RegisterType<LogicPageViewModelCollectionFactory>().As<ILogicPageViewModelCollectionFactory>();

            builder.RegisterType<NodeMetadataViewModel>();
            // The device tile view model is created per resolve.
            builder.RegisterType<DeviceTileViewModel>().As<IDeviceTileViewModel>();
            builder.RegisterType<NodeMetadata>();
            builder.RegisterType<NodeMetadataViewModel>().As<INodeMetadataViewModel>();
            // The same view type is registered both by name as object and as itself. The named
            // form lets it be looked up by string without naming the type.
            builder.RegisterType<LogicPageManagementView>().Named<object>(LogicEditorContainer);
            builder.RegisterType<LogicPageManagementView>();
            // The sidebar view is only resolvable by its name as object.
            builder.RegisterType<LogicPageSidebarView>().Named<object>("LogicPageSidebarView");

            // Bread crumbs
            builder.RegisterType<LogicEditorNameResolver>().As<IBreadCrumbNameResolver>();

            // The entry point is created per resolve.
            builder.RegisterType<LogicApplicationEntryPoint>().As<ILogicApplicationEntryPoint>();

            // Modal dialogs
            builder.RegisterType<ChooseDataPointDialogView>().Named<Window>("ChooseDataPointDialogView");

            // Controller / services
            builder.RegisterType<NodePackageVersionProvider>().As<INodePackageVersionProvider>();
            // Registered under the integer key 1. With the imported Autofac.Features.Indexed
            // support it can be looked up by that key, and a parser for another key needs its own
            // Keyed registration.
            builder.RegisterType<ManifestParserV1>().Keyed<IManifestParser>(1);
            builder.RegisterType<ManifestParserFactory>().As<IManifestParserFactory>();
            // The node library controller is shared, so all consumers see the same library state.
            builder.RegisterType<NodeLibraryController>().As<INodeLibraryController>().SingleInstance();
            builder.RegisterType<NodePackageModelFactory>().As<INodePackageModelFactory>();
            // A single PortTypeManager is created here at load time and given to the one shared
            // TypeService through its "typeManager" constructor parameter.
            builder.RegisterType<TypeService>().As<ITypeService>().WithParameter("typeManager", new PortTypeManager()).SingleInstance();
            builder.RegisterType<NodeMetadata>();
            builder.RegisterType<NodeMetadataCache>();
            // This registration makes INodeMetadataCache resolve to one shared cache. It is
            // separate from the plain self registration on the line before, so resolving the
            // concrete type instead yields a new instance each time.
            builder.RegisterType<NodeMetadataCache>().As<INodeMetadataCache>().SingleInstance();
            // The device constraints controller is shared for the container's lifetime.
            builder.RegisterType<DeviceConstraintsController>().As<IDeviceConstraintsController>().SingleInstance();
            builder.RegisterType<LogicPageDuplicationController>().As<ILogicPageDuplicationController>();
            builder.RegisterType<LogicEditorRepositoryService>().As<ILogicEditorRepositoryService>();
            builder.RegisterType<DataPointFactory>().As<IDataPointFactory>();

            // The expert mode service is created per resolve.
            builder.RegisterType<ExpertModeService>().As<IExpertModeService>();

            //Container
            builder.RegisterType<NodeLibraryControllerResultHandler>().As<INodeLibraryControllerResultHandler>();
            // The result handlers and the package container service are per-resolve instances.
            builder.RegisterType<LicenseServiceResultHandler>().As<ILicenseServiceResultHandler>();
            builder.RegisterType<NodePackageContainerService>().As<INodePackageContainerService>();

            // Validation
            builder.RegisterType<LogicEditorValidator>().As<ILogicEditorValidator>().As<IValidator>().SingleInstance();
            
            builder.RegisterType<DeviceConstraintsValidator>().As<IValidator>().SingleInstance();

            // Logic Node engine

            var gdsService = new GdsTypeService();
            // The editor type manager wraps the GDS type service created just before. Both objects
            // are registered below as ready instances, so the container hands out these exact
            // objects.
            var typeManager = new EditorTypeManager(gdsService);

            builder.RegisterInstance(typeManager).As<EditorTypeManager>().SingleInstance();
            builder.RegisterInstance(gdsService).As<GdsTypeService>().SingleInstance();

            // This one EditorForNodeService instance is both registered in the container and
            // passed to the node context factory below. Container consumers and node proxies
            // therefore use the same object.
            var editorNodeService = new EditorForNodeService();
            builder.RegisterInstance(editorNodeService).As<EditorForNodeService>().SingleInstance();

            // Each call maps a service interface that nodes request to an implementation type,
            // optionally with a constructor argument. Types passed a shared object, such as
            // typeManager or editorNodeService, bind the node side to the instances registered
            // above.
            var nodeContextFactory = new NodeContextFactory();
            nodeContextFactory.RegisterServiceCreator(typeof(ITypeService), typeof(EditorTypeService), typeManager);
            nodeContextFactory.RegisterServiceCreator(typeof(IDataPointService), typeof(SimulationGdsService));
            nodeContextFactory.RegisterServiceCreator(typeof(ISchedulerService), typeof(NullSchedulerService));
            nodeContextFactory.RegisterServiceCreator(typeof(IPersistenceService),typeof(global::LogicModule.Engine.Core.Proxies.PersistenceService), new NullGdsAdapterPersistence());
            nodeContextFactory.RegisterServiceCreator(typeof(IEditorService), typeof(EditorForNodeServiceProxy), editorNodeService);

            // Positional parameters fill the first two constructor arguments with the hand-built
            // context factory and type manager. Reordering those constructor parameters would
            // break this registration.
            builder.RegisterType<EditorNodeRuntimeFactory>().As<IEditorNodeRuntimeFactory>().WithParameter(new PositionalParameter(0, nodeContextFactory)).WithParameter(new PositionalParameter(1, typeManager)).SingleInstance();
            
            // A debugger is created per resolve, while the simulation scheduler is shared.
            builder.RegisterType<Debugger>().As<IDebugger>();
            builder.RegisterType<SimulationSchedulerService>().SingleInstance();

            // One time emitter is shared by everyone who resolves ITimeEmitter.
            builder.RegisterType<TimeEmitter>().As<ITimeEmitter>().SingleInstance();
            builder.RegisterType<FileContainerController>().As<IFileContainerController>();

            // The localizer is built once from this module's resource manager and registered as a
            // ready instance.
            builder.RegisterInstance(new ChangeLogItemLocalizer(Properties.Resources.ResourceManager)).As<IChangeLogItemLocalizer>();

            // The page management and tag controllers are singletons, so their state is shared
            // across all views.
            builder.RegisterType<LogicPageManagementController>().As<ILogicPageManagementController>().SingleInstance();
            builder.RegisterType<LogicPageTagController>().As<ILogicPageTagController>().SingleInstance();
            builder.RegisterType<LogicModuleCommissioningPlugin>().As<ICommissioningPlugIn>();
            // The graph and update controllers are also singletons.
            builder.RegisterType<GraphController>().As<IGraphController>().SingleInstance();
            // Resolving the concrete DataPointFactory gives one shared instance. Resolving
            // IDataPointFactory goes through the earlier registration and creates a new one each
            // time.
            builder.RegisterType<DataPointFactory>().SingleInstance();
            builder.RegisterType<UpdateController>().As<IUpdateController>().SingleInstance();
            // One shared instance backs both used-by controller interfaces.
            builder.RegisterType<LogicModuleDataPointUsedByController>().As<IDataPointUsedByController>().As<ILogicModuleDataPointUsedByController>().SingleInstance();
            builder.RegisterType<AdditionalCreateDeviceOperationLogicTile>().As<IAdditionalCreateDeviceOperation>();

            // The report node metadata model is created per resolve.
            builder.RegisterType<ReportNodeMetaDataModel>().As<IReportNodeMetaDataModel>();

            // One shared provider answers both license information interfaces. Each
            // NodeLicenseInformation and license item view model is new per resolve.
            builder.RegisterType<LogicNodeLicenseInformationProvider>().As<ILicenseInformationProvider>().As<ILogicNodeLicenseInformationProvider>().SingleInstance();
            builder.RegisterType<NodeLicenseInformation>().As<ILicenseInformation>();
            builder.RegisterType<LogicNodeLicenseItemViewModel>().As<ILogicNodeLicenseItemViewModel>(); 
            // Because the status service is ExternallyOwned, Autofac does not dispose it. Whoever
            // resolves it owns its lifetime.
            builder.RegisterType<LogicNodeLicenseStatusService>().As<ILogicNodeLicenseStatusService>().ExternallyOwned();
        }
    }
}

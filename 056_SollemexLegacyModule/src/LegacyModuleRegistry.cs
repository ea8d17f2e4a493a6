/*
 * An Autofac module that registers the legacy module's views, view models, operations and dialogs
 * into a ContainerBuilder, including the Prism module class itself. Load calls five static
 * helpers, each grouping registrations by area, before calling the base Load. Registrations
 * without a lifetime modifier get a new instance per resolve, while SingleInstance ones are shared
 * container-wide. Views are often registered under string names as object or FrameworkElement.
 * Several types share one service, and then the last registration wins a single resolve while an
 * enumerable returns all of them.
 */
namespace Sollemex.LegacyModule
{
    using System.Resources;
    using System.Windows;
    using Autofac;
    using Selsatia.Sollemex.Core;
    using Selsatia.Sollemex.Core.Buildings;
    using Selsatia.Sollemex.Core.ChangeLog;
    using Selsatia.Sollemex.Core.Common;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Buildings;
    using Selsatia.Sollemex.Core.Contracts.Buildings.ViewModel;
    using Selsatia.Sollemex.Core.Contracts.ChangeLog;
    using Selsatia.Sollemex.Core.Contracts.ChangeLog.Model;
    using Selsatia.Sollemex.Core.Contracts.Navigation;
    using Selsatia.Sollemex.Core.Contracts.Projects;
    using Selsatia.Sollemex.Core.Contracts.Projects.Operations;
    using Selsatia.Sollemex.Core.Contracts.ProjectSettings.ViewModels;
    using Selsatia.Sollemex.Core.Import;
    using Selsatia.Sollemex.Core.Interfaces.Import;
    using Selsatia.Sollemex.Core.Interfaces.ViewModel;
    using Selsatia.Sollemex.Core.Project;
    using Selsatia.Sollemex.Core.Project.Operations;
    using Selsatia.Sollemex.Core.Ui;
    using Selsatia.Sollemex.Core.Ui.Buildings;
    using Selsatia.Sollemex.Core.Ui.ChangeLog;
    using Selsatia.Sollemex.Core.Ui.Common;
    using Selsatia.Sollemex.Core.Ui.Dialogs;
    using Selsatia.Sollemex.Core.Ui.Interfaces.Buildings;
    using Selsatia.Sollemex.Core.Ui.Interfaces.ChangeLog;
    using Selsatia.Sollemex.Core.Ui.Interfaces.Common;
    using Selsatia.Sollemex.Core.Ui.Interfaces.Project;
    using Selsatia.Sollemex.Core.Ui.Project;
    using Selsatia.Sollemex.Core.Ui.Project.Operations;
    using Selsatia.Sollemex.Core.Ui.User;
    using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;
    using Selsatia.Sollemex.Universal.Helper;
    using Selsatia.Sollemex.Universal.Interfaces;
    using Selsatia.Sollemex.Universal.Interfaces.Core;
    using Selsatia.Sollemex.Universal.Interfaces.Helper;
    using Selsatia.Sollemex.Universal.Interfaces.ViewModels;
    using Sollemex.LegacyModule.Building;
    using Sollemex.LegacyModule.Building.View;
    using Sollemex.LegacyModule.Building.ViewModel;
    using Sollemex.LegacyModule.Project.Operations;
    using Sollemex.LegacyModule.Project.View;
    using Sollemex.LegacyModule.Project.ViewModel;
    using Sollemex.LegacyModule.User;
    using Sollemex.LegacyModule.User.ViewModel;
    using ActionMessage = Selsatia.Sollemex.Core.ActionMessage;
    using IAboutBoxViewModel = Selsatia.Sollemex.Core.Ui.IAboutBoxViewModel;
    using IChangeLogItemViewModel = Selsatia.Sollemex.Core.Contracts.ChangeLog.IChangeLogItemViewModel;
    using IChangeLogViewModel = Selsatia.Sollemex.Core.Contracts.ChangeLog.IChangeLogViewModel;
    using IViewModel = Selsatia.Sollemex.Core.Contracts.IViewModel;

    public class LegacyModuleRegistry : Module
    {
        /// <summary>
        /// The helpers run in the order building, project, user, change log, common, which fixes
        /// the registration order. For a service registered by several helpers, such as
        /// IBreadCrumbNameResolver, the common helper's registrations come last and so win a single
        /// resolve.
        /// </summary>
        protected override void Load(ContainerBuilder builder)
        {
            // Registers the module classes as their own types. Resolving LegacyModule makes the
            // container supply its IRegionManager argument, so that service must be registered as
            // well.
            builder.RegisterType<LegacyModuleRegistry>();
            builder.RegisterType<LegacyModule>();
            LoadBuildingStuff(builder);
            LoadProjectStuff(builder);
            LoadUserStuff(builder);
            LoadChangeLogStuff(builder);
            LoadCommonStuff(builder);
            base.Load(builder);
        }

        private static void LoadCommonStuff(ContainerBuilder containerBuilder) 
        {
            containerBuilder.RegisterType<ApplicationResourceFinder>().As<IApplicationResourceFinder>(); 
            containerBuilder.RegisterType<StaticViewNameResolver>().As<IBreadCrumbNameResolver>();
            // A shared singleton under its concrete type only. The ISettingsViewModel registration
            // in LoadProjectStuff is separate and per-resolve, so resolving SettingsViewModel and
            // resolving ISettingsViewModel yield different instances.
            containerBuilder.RegisterType<SettingsViewModel>().SingleInstance();
            // Reached only by the name "SettingsView" together with the FrameworkElement service
            // type. The plain Settings registration in LoadProjectStuff covers resolving by the
            // concrete type.
            containerBuilder.RegisterType<Settings>().Named<FrameworkElement>("SettingsView");
            // This is the last of the four IBreadCrumbNameResolver registrations across the
            // helpers, so a single resolve of that interface returns SettingsPageNameResolver. An
            // enumerable returns BuildingNameResolver, ProjectNameResolver, StaticViewNameResolver
            // and SettingsPageNameResolver, in registration order.
            containerBuilder.RegisterType<SettingsPageNameResolver>().As<IBreadCrumbNameResolver>();
            containerBuilder.RegisterType<RestartDialog>();
            containerBuilder.RegisterType<LogfilesDialog>();
            // Keyed under IDialogBase, so it is found by resolving IDialogBase with the name
            // "AddMissingFirmwareDialog". Resolving the concrete dialog type, or an unnamed
            // IDialogBase, does not reach this registration.
            containerBuilder.RegisterType<AddMissingFirmwareDialog>().Named<IDialogBase>("AddMissingFirmwareDialog");
            containerBuilder.RegisterType<AboutBoxViewModel>().As<IAboutBoxViewModel>();
            containerBuilder.RegisterType<AboutBox>();
            containerBuilder.RegisterType<DeleteDatabaseOperation>().As<IDeleteDatabaseOperation>();
            containerBuilder.RegisterType<ServiceViewModel>().As<IServiceViewModel>();
            // The collection is one shared instance, while each IServiceViewModel resolve above
            // builds a new item.
            containerBuilder.RegisterType<ServiceViewModelCollection>().As<IServiceViewModelCollection>().SingleInstance();
            containerBuilder.RegisterType<ProjectOpenOperation>().As<IProjectOpenOperation>();
            containerBuilder.RegisterType<ProjectVersionUpdater>().As<IProjectVersionUpdater>();
            containerBuilder.RegisterType<ProjectMustBeCopiedDialog>(); 
            containerBuilder.RegisterType<InstallObvobexVersionDialog>(); 
            // ConvertProjectDialog is declared nowhere in the sources (see README).
            // containerBuilder.RegisterType<ConvertProjectDialog>(); 
        }

        /// <summary>
        /// Seven types are registered as IChangeLogItemViewModel here. A single resolve gets the
        /// last one, UndoRedoChangeLogItemViewModel, while an enumerable of the interface yields
        /// all seven in registration order, starting with ChangeLogItemViewModel.
        /// </summary>
        private static void LoadChangeLogStuff(ContainerBuilder containerBuilder)
        {
            containerBuilder.RegisterType<ChangeLogViewModel>().As<IChangeLogViewModel>();
            // Named as object so it can be resolved by the string "ChangeLogView". The plain-type
            // registration in LoadBuildingStuff is separate, and each resolve creates a new view.
            containerBuilder.RegisterType<ChangeLogView>().Named<object>("ChangeLogView");
            // The header creator is a shared singleton, while the other change log registrations
            // give a fresh instance per resolve.
            containerBuilder.RegisterType<ChangeLogItemsGroupHeaderCreator>().As<IChangeLogItemsGroupHeaderCreator>().SingleInstance();
            containerBuilder.RegisterType<ChangeLogItemViewModel>().As<IChangeLogItemViewModel>();
            // The two creators below are distinct services because their generic arguments differ:
            // one takes IChangeLogItemModel and the other IDynamicModel, both producing
            // IChangeLogItemViewModel. Neither registration overrides the other.
            containerBuilder.RegisterType<ChangeLogItemViewModelCreator>().As<IViewModelCreator<IChangeLogItemModel, IChangeLogItemViewModel>>();
            containerBuilder.RegisterType<ChangeLogItemViewModelFactory>().As<IViewModelCreator<IDynamicModel, IChangeLogItemViewModel>>();
            containerBuilder.RegisterType<ChangeLogItemViewModelCollectionFactory>().As<IChangeLogItemViewModelCollectionFactory>();
            containerBuilder.RegisterType<ChangeLogItemViewModelCollection>().As<IChangeLogItemViewModelCollection>();
            containerBuilder.RegisterType<AssociationChangeLogItemViewModel>().As<IChangeLogItemViewModel>();
            containerBuilder.RegisterType<EntityChangeLogItemViewModel>().As<IChangeLogItemViewModel>();
            containerBuilder.RegisterType<EntityCopyChangeLogItemViewModel>().As<IChangeLogItemViewModel>();
            containerBuilder.RegisterType<MoveChangeLogItemViewModel>().As<IChangeLogItemViewModel>();
            containerBuilder.RegisterType<ImportKnxGroupAddressesChangeLogItemViewModel>().As<IChangeLogItemViewModel>();
            containerBuilder.RegisterType<UndoRedoChangeLogItemViewModel>().As<IChangeLogItemViewModel>();
            // The TypedParameter hands the shared resources' static ResourceManager to the
            // constructor parameter of type ResourceManager, so the container does not try to
            // resolve ResourceManager itself.
            containerBuilder.RegisterType<ChangeLogItemLocalizer>().WithParameter(new TypedParameter(typeof(ResourceManager), Selsatia.Sollemex.Resources.Resources.ResourceManager)).As<IChangeLogItemLocalizer>();
        }

        private static void LoadBuildingStuff(ContainerBuilder containerBuilder)
        {
            // ActionMessage here is the Core type chosen by the using alias, registered as one
            // shared IActionMessage instance.
            containerBuilder.RegisterType<ActionMessage>().As<IActionMessage>().SingleInstance();
            // A closed generic over the Core.Contracts IViewModel chosen by the alias, with a new
            // attacher per resolve.
            containerBuilder.RegisterType<AutoSelectionAttacher<IViewModel>>().As<IAutoSelectionAttacher>();
            // The first IBreadCrumbNameResolver registration, since LoadBuildingStuff runs first
            // in Load.
            containerBuilder.RegisterType<BuildingNameResolver>().As<IBreadCrumbNameResolver>(); 
            containerBuilder.RegisterType<BuildingTileContainerViewModelIncarnator>();
            containerBuilder.RegisterType<BuildingTileContainer>().Named<object>("BuildingTileContainer");
            // The container view model and its configuration are singletons, while the
            // BuildingTileContainer view above is created anew for each resolve by name.
            containerBuilder.RegisterType<BuildingTileContainerViewModel>().As<IBuildingTileContainerViewModel>().SingleInstance();
            containerBuilder.RegisterType<BuildingTileContainerConfiguration>().As<IBuildingTileContainerConfiguration>().SingleInstance();
            // BuildingSideBarView is registered twice: here as its concrete type, and below under
            // a name (IBuildingSideBarView is declared nowhere).
            containerBuilder.RegisterType<BuildingSideBarView>();
            // The position of SingleInstance in the fluent chain does not matter: the factory is
            // one shared IBuildingFactory.
            containerBuilder.RegisterType<BuildingFactory>().SingleInstance().As<IBuildingFactory>();
            containerBuilder.RegisterType<BuildingSideBarViewModel>().As<IBuildingSideBarViewModel>();
            containerBuilder.RegisterType<BuildingZoomViewModel>().As<IBuildingZoomViewModel>().SingleInstance();
            containerBuilder.RegisterType<BuildingZoomViewModelIncarnator>();
            // One registration exposing two services. The view resolves as IBuildingZoomView or as
            // object named "BuildingZoomView", each time as a new instance, while the
            // IBuildingZoomViewModel registration above is shared.
            containerBuilder.RegisterType<BuildingZoomView>().As<IBuildingZoomView>().Named<object>("BuildingZoomView");
            containerBuilder.RegisterType<BuildingSideBarView>().Named<object>("BuildingSideBarView");
            // The older typed element view models are left out: their current form is Core.Ui's LocationViewModel (see README).
            // containerBuilder.RegisterType<RoomViewModel>().As<IRoomViewModel>();
            // containerBuilder.RegisterType<BuildingViewModel>().As<IBuildingViewModel>();
            // containerBuilder.RegisterType<BuildingPartViewModel>().As<IBuildingPartViewModel>();
            // containerBuilder.RegisterType<FloorViewModel>().As<IFloorViewModel>();
            // containerBuilder.RegisterType<CorridorViewModel>().As<ICorridorViewModel>();
            // containerBuilder.RegisterType<StairViewModel>().As<IStairViewModel>();
            // containerBuilder.RegisterType<ControlCabinetViewModel>().As<IControlCabinetViewModel>();
            containerBuilder.RegisterType<SmartIndexCalculator>().As<ISmartIndexCalculator>();
            // Registered per resolve, so each consumer of ILocationCollection gets its own
            // collection.
            containerBuilder.RegisterType<LocationCollection>().As<ILocationCollection>();
            containerBuilder.RegisterType<TypedElementTemplateFactory>().As<ITypedElementTemplateFactory>();
            containerBuilder.RegisterType<BuildingWizardDialog>();
            containerBuilder.RegisterType<BuildingWizardViewModel>().As<IBuildingWizardViewModel>();
            // Both wizard templates are registered as IBuildingWizardTemplate; a consumer taking
            // an enumerable receives both, in this order.
            // Core.Ui's registry registers the wizard templates (Core.Ui's copies, the ones built).
            // containerBuilder.RegisterType<WizardTemplateSingleFamilyHouse>().As<IBuildingWizardTemplate>();
            // containerBuilder.RegisterType<WizardTemplateControlCabinet>().As<IBuildingWizardTemplate>();
            containerBuilder.RegisterType<DeviceStructureDialog>();
            // Registered under IDeviceStructuredViewModel only, since As replaces the default
            // concrete-type service, so resolving DeviceStructureWizardViewModel by its own type
            // finds no registration.
            containerBuilder.RegisterType<DeviceStructureWizardViewModel>().As<IDeviceStructuredViewModel>();
            // This is a second ChangeLogView registration, by concrete type. It and the named one
            // in LoadChangeLogStuff each build a new view per resolve.
            containerBuilder.RegisterType<ChangeLogView>();

            // ProjectPasswordView is declared nowhere in the sources (see README).
            // containerBuilder.RegisterType<ProjectPasswordView>();
            containerBuilder.RegisterType<ProjectPasswordViewModel>().As<IProjectPasswordViewModel>();
        }

        private static void LoadProjectStuff(ContainerBuilder containerBuilder)
        {
            // Registers the incarnator under the closed generic service for
            // IOpenedProjectViewModel and IDynamicModel, so consumers must ask for exactly those
            // type arguments.
            containerBuilder.RegisterType<OpenedProjectViewModelIncarnator>().As<IViewModelIncarnator<IOpenedProjectViewModel, IDynamicModel>>();
            containerBuilder.RegisterType<ProjectNameResolver>().As<IBreadCrumbNameResolver>();
            // The name "LastChanged" differs from the type name, so lookups by name must use that
            // string.
            containerBuilder.RegisterType<LastProjectChanged>().Named<object>("LastChanged");
            // Registered as its own type here and again under the name "ProjectMasterData" below.
            // The two registrations are independent, and each resolve creates a new instance.
            containerBuilder.RegisterType<ProjectMasterData>();
            containerBuilder.RegisterType<OpenedProject>().Named<object>("OpenedProject");
            containerBuilder.RegisterType<CreateNewProjectViewModel>();
            containerBuilder.RegisterType<CreateNewProject>();
            containerBuilder.RegisterType<Settings>();
            // Registered per resolve under ISettingsViewModel, unlike the concrete-type singleton
            // in LoadCommonStuff, so the settings view model obtained depends on which service is
            // requested.
            containerBuilder.RegisterType<SettingsViewModel>().As<ISettingsViewModel>();
            // The export dialog and its view model are left out; ProjectExportOperation is left out of Core (see README).
            // containerBuilder.RegisterType<ExportProjectDialog>();
            // containerBuilder.RegisterType<ExportProjectViewModel>();
            // containerBuilder.RegisterType<ProjectExportOperation>().As<IProjectExportOperation>();
            containerBuilder.RegisterType<ProjectImportOperation>().As<IProjectImportOperation>();
            // ProjectCopyService is declared nowhere in the sources (see README).
            // containerBuilder.RegisterType<ProjectCopyService>().As<IProjectCopyService>();
            containerBuilder.RegisterType<ProjectViewModel>().As<IProjectViewModel>();
            containerBuilder.RegisterType<ProjectSettingViewModel>();
            containerBuilder.RegisterType<OpenedProjectViewModel>().As<IOpenedProjectViewModel>();
            containerBuilder.RegisterType<ProjectScopeMain>().Named<object>("ProjectScopeMain");
            containerBuilder.RegisterType<ProjectScopeMainViewModel>().As<IProjectScopeMainViewModel>();
            containerBuilder.RegisterType<ProjectMasterData>().Named<object>("ProjectMasterData");
            // UsingConstructor makes Autofac build the tile through the constructor whose only
            // parameter is ProjectScopeTileViewModel, instead of choosing the one with the most
            // resolvable parameters. That argument comes from the next registration, new for each
            // tile.
            containerBuilder.RegisterType<ProjectScopeTile>().UsingConstructor(typeof(ProjectScopeTileViewModel));
            containerBuilder.RegisterType<ProjectScopeTileViewModel>();
            containerBuilder.RegisterType<LastChangedProjectViewModel>().As<ILastChangedProjectViewModel>();
            containerBuilder.RegisterType<LastChangedProjectModel>().As<ILastChangedProjectModel>();
            // The older project list generation is left out (see README).
            // containerBuilder.RegisterType<ProjectViewModelCreator>().As<IProjectViewModelCreator>().SingleInstance();
            // The current project provider and the close manager are singletons, so all consumers
            // share a single notion of the open project.
            containerBuilder.RegisterType<CurrentProjectProvider>().As<ICurrentProjectProvider>().SingleInstance();
            containerBuilder.RegisterType<CloseProjectOperation>().As<ICloseProjectOperation>().SingleInstance();
            // The older project list generation is left out (see README).
            // containerBuilder.RegisterType<OnlineProjectCollectionViewModel>().As<IOnlineProjectCollectionViewModel>().SingleInstance();
        }

        private static void LoadUserStuff(ContainerBuilder containerBuilder)
        {
            // The list view model goes under IUserListViewModel while the view is resolved by its
            // concrete type, and both are new per resolve.
            containerBuilder.RegisterType<UserListViewModel>().As<IUserListViewModel>();
            containerBuilder.RegisterType<UserListView>();
            // The older user management is left out, and its detail views are declared nowhere: its current form is Core.Ui's UserAdministrationView (see README).
            // containerBuilder.RegisterType<UserDetailsView>();
            // containerBuilder.RegisterType<UserDetailsViewModel>().As<IUserDetailsViewModel>();
            // containerBuilder.RegisterType<UserViewManager>().As<IUserViewManager>();
            // containerBuilder.RegisterType<UserViewModelCollection>().As<IUserViewModelCollection>();
            // containerBuilder.RegisterType<GroupDetailsView>();
            containerBuilder.RegisterType<GroupDetailsViewModel>().As<IGroupDetailsViewModel>();
            // Named object registrations, so these controls are resolved by the strings
            // "UserProjects" and "DummyControl".
            containerBuilder.RegisterType<UserProjects>().Named<object>("UserProjects");
            containerBuilder.RegisterType<DummyControl>().Named<object>("DummyControl");
            // containerBuilder.RegisterType<UserManagementView>().Named<object>("UserManagementView");
            // containerBuilder.RegisterType<UserManagementViewModel>().As<IUserManagementViewModel>();
            containerBuilder.RegisterType<UserTile>();
            // Calling As replaces the default concrete-type service, so As<UserTileViewModel> is
            // needed to keep it resolvable by its own type alongside ITileViewModel.
            containerBuilder.RegisterType<UserTileViewModel>().As<UserTileViewModel>().As<ITileViewModel>();
            // This concrete-type registration gives a new creator per resolve, while the
            // IGroupViewModelCreator registration below is a singleton, so the two services hand
            // out different objects.
            containerBuilder.RegisterType<GroupViewModelCreator>();
            // containerBuilder.RegisterType<GroupViewModel>().As<IGroupViewModel>();
            // containerBuilder.RegisterType<GroupViewModelCollection>().As<IGroupViewModelCollection>();
            containerBuilder.RegisterType<GroupViewModelCreator>().As<IGroupViewModelCreator>().SingleInstance();
            // containerBuilder.RegisterType<UserManagementViewModelIncarnator>().As<IUserManagementViewModelIncarnator>().SingleInstance();
        }
    }
}

/*
 * Builds the application's Autofac container and drives the Prism start-up sequence for the WPF
 * shell. Prism calls the overrides in turn: the container builder is filled with this
 * bootstrapper's own registrations and the module registries, and the container is built and then
 * patched through the OverrideRegistrations hook. The module catalog and region adapters are set
 * up next, and finally the shell is created and shown. InitializeShell then starts device
 * discovery, creates a named mutex and fills the top regions. HandleStartUp is a separate public
 * entry point that processes start-up arguments before the device package collections begin
 * loading. Two virtual hooks let a derived bootstrapper replace registrations.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Autofac;
using Selsatia.Sollemex.ConfigurationServiceClient;
using Selsatia.Sollemex.ConfigurationServiceClient.Associations;
using Selsatia.Sollemex.ConfigurationServiceClient.Cache;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.AssociationsModels;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Associations;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Cache;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Model;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.ServiceEventHandling;
using Selsatia.Sollemex.ConfigurationServiceClient.Model;
using Selsatia.Sollemex.ConfigurationServiceClient.Parser;
using Selsatia.Sollemex.ConfigurationServiceClient.Repository;
using Selsatia.Sollemex.ConfigurationServiceClient.Service;
using Selsatia.Sollemex.ConfigurationServiceClient.Service.RestDataModel;
using Selsatia.Sollemex.ConfigurationServiceClient.ServiceEventHandling;
using Selsatia.Sollemex.ConfigurationServiceClient.ServiceEventHandling.ServiceChangeDeleteAssociationEvent;
using Selsatia.Sollemex.Core;
using Selsatia.Sollemex.Core.AssociationModels;
using Selsatia.Sollemex.Core.ChangeLog.Models;
using Selsatia.Sollemex.Core.Commissioning;
using Selsatia.Sollemex.Core.Common;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.ChangeLog;
using Selsatia.Sollemex.Core.Contracts.ChangeLog.Model;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Device.ViewModel;
using Selsatia.Sollemex.Core.Contracts.Dialogs;
using Selsatia.Sollemex.Core.Contracts.Discovery;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.Projects.Operations;
using Selsatia.Sollemex.Core.Contracts.UndoRedo;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Core.Contracts.WorkInProgress;
using Selsatia.Sollemex.Core.DataPoints;
using Selsatia.Sollemex.Core.DataPoints.Models;
using Selsatia.Sollemex.Core.Device;
using Selsatia.Sollemex.Core.Discovery;
using Selsatia.Sollemex.Core.Interfaces;
using Selsatia.Sollemex.Core.Interfaces.ChangeLog;
using Selsatia.Sollemex.Core.Model;
using Selsatia.Sollemex.Core.ObjectModel;
using Selsatia.Sollemex.Core.Operations;
using Selsatia.Sollemex.Core.Project;
using Selsatia.Sollemex.Core.Project.Operations;
using Selsatia.Sollemex.Core.Ui;
using Selsatia.Sollemex.Core.Ui.Common;
using Selsatia.Sollemex.Core.Ui.Dialogs;
using Selsatia.Sollemex.Core.Ui.Interfaces;
using Selsatia.Sollemex.Core.Ui.UndoRedo;
using Selsatia.Sollemex.Core.Ui.ViewModel;
using Selsatia.Sollemex.Core.UndoRedo;
using Selsatia.Sollemex.Core.ViewModels;
using Selsatia.Sollemex.Core.WorkInProgress;
using Selsatia.Sollemex.CustomControls;
using Selsatia.Sollemex.HelpSystem;
using Selsatia.Sollemex.Interactivity;
using Selsatia.Sollemex.Interactivity.DialogHelper;
using Selsatia.Sollemex.Interactivity.Help;
using Selsatia.Sollemex.Modules.AlarmSystem;
using Selsatia.Sollemex.Modules.DoorCommunication;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Decorators;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Interfaces.Decorators;
using Selsatia.Sollemex.Modules.SelsatiaDevice;
using Selsatia.Sollemex.Modules.SelsatiaDevice.DevicePackage.Interfaces;
using Selsatia.Sollemex.Modules.SelsatiaDevice.DevicePackage.Models;
using Selsatia.Sollemex.Modules.KnxDevices;
using Selsatia.Sollemex.Modules.SecureDeviceAccess;
using Selsatia.Sollemex.Modules.UpnpDiscovery;
using Selsatia.Sollemex.Modules.Visualization;
using Selsatia.Sollemex.Modules.Visualization.ViewModels;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Attributes;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.FeatureToggles;
using Selsatia.Sollemex.Universal.FileDialog;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.Attributes;
using Selsatia.Sollemex.Universal.Interfaces.Core;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Universal.Interfaces.Logging;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.View;
using Selsatia.Sollemex.ViewModel;
using Sollemex.LogicModule.Editor;
using Prism.Autofac;
using Prism.Modularity;
using Prism.Regions;

namespace Selsatia.Sollemex
{
    /// <summary>
    /// Bootstrapper to initial all needed dependencies
    /// </summary>
    public class Bootstrapper : AutofacBootstrapper
    {
        /// <summary>
        /// Holds the named mutex created in InitializeShell; keeping it in a field keeps the
        /// object, and so its named handle, alive for as long as the bootstrapper lives.
        /// </summary>
        private System.Threading.Mutex mutexObvobexIsRunning;

        /// <summary>
        /// Handles the start up.
        /// </summary>
        public void HandleStartUp()
        {
            // Command line args could possible contain delete actions,
            // therefore setstartupParameters is executed before device package
            // collection provider, that possibly could delete devices.
            Container.Resolve<IStartUpArgsHandler>().Execute();

            // Runs after the start-up arguments are handled and before either device package
            // collection is touched.
            Container.Resolve<ISslEnvironment>().RegisterCallback();
            
            // Start loading the device packages
            var localizedDevicePackageCollection = Container.Resolve<ILocalizedDevicePackageCollection>();
            // Nothing from InitializeAsync is awaited here, so the second collection is started
            // right after this call returns, not after loading finishes.
            localizedDevicePackageCollection.InitializeAsync();

            var locatableDevicePackageCollection = Container.Resolve<ILocatableDevicePackageCollection>();
            locatableDevicePackageCollection.InitializeAsync();
        }

        /// <summary>
        /// Configures the <see cref="T:Prism.Autofac.AutofacBootstrapper.Container"/>. May be overwritten in a derived class to add specific
        /// type mappings required by the application.
        /// </summary>
        protected override void ConfigureContainerBuilder(ContainerBuilder builder)
        {
            // The base registrations come first, so any registration added below for the same
            // service becomes Autofac's default for it.
            base.ConfigureContainerBuilder(builder);

            // Registered without a lifetime, so each resolve builds a new Shell; CreateShell
            // resolves it once.
            builder.RegisterType<Shell>();

            // Runs before the module registries, so a module that registers the same service again
            // wins over the default made here.
            LoadAllOtherTypes(builder);

            // Each registry adds its own Autofac registrations; their order matters only where two
            // of them register the same service, in which case the later one becomes the default.
            builder.RegisterModule<UpnpDiscoveryModuleRegistry>();
            builder.RegisterModule<GdsFunctionalChannelsRegistry>();
            builder.RegisterModule<LogicEditorModuleRegistry>();
            builder.RegisterModule<KnxDevicesModuleRegistry>();
            builder.RegisterModule<SelsatiaDeviceModuleRegistry>();
            builder.RegisterModule<Modules.KNXDataPoint.KnxDataPointModuleRegistry>();
            builder.RegisterModule<Core.CoreModuleRegistry>();
            builder.RegisterModule<Core.Ui.CoreUiModuleRegistry>();
            builder.RegisterModule<VisualizationModuleRegistry>();
            builder.RegisterModule<AlarmSystemModuleRegistry>();
            builder.RegisterModule<DoorCommunicationModuleRegistry>();

            // The same toggle is checked again in ConfigureModuleCatalog; both checks must agree,
            // or the catalog would list a module whose types were never registered, or the
            // reverse.
            if (FeatureToggle.Instance["SecureDeviceAccess"])
            {
                builder.RegisterModule<SecureDeviceAccessModuleRegistry>();
            }

            // Called last and virtual, so a derived bootstrapper's registrations here override
            // everything registered above.
            LoadContextDependenTypes(builder);
        }

        /// <summary>
        /// Registers the application modules and their dependencies in the module catalog.
        /// </summary>
        protected override void ConfigureModuleCatalog()
        {
            // Each ModuleInfo takes a module name, the assembly-qualified type name Prism uses to
            // load it, and optionally the names of modules it depends on.
            base.ConfigureModuleCatalog();

            var knxDeviceModuleType = typeof(KnxDevicesModule);
            var knxDataPointModuleType = typeof(Modules.KNXDataPoint.KnxDataPointModule);
            var coreModuleType = typeof(CoreModule);
            var coreUiModuleType = typeof(Core.Ui.CoreUiModule);

            // Dependency names are taken from Type.Name, so they match the names given to the
            // modules themselves. Prism orders initialization by these dependencies, not by the
            // order of AddModule: KnxDataPointModule comes first, then KnxDevicesModule, then
            // SelsatiaDeviceModule and LogicEditorModule.
            ModuleCatalog.AddModule(new ModuleInfo(knxDeviceModuleType.Name, knxDeviceModuleType.AssemblyQualifiedName, new[] {knxDataPointModuleType.Name}));
            ModuleCatalog.AddModule(new ModuleInfo(knxDataPointModuleType.Name, knxDataPointModuleType.AssemblyQualifiedName));
            ModuleCatalog.AddModule(new ModuleInfo(coreModuleType.Name, coreModuleType.AssemblyQualifiedName));
            ModuleCatalog.AddModule(new ModuleInfo(coreUiModuleType.Name, coreUiModuleType.AssemblyQualifiedName));
            ModuleCatalog.AddModule(new ModuleInfo(typeof(SelsatiaDeviceModule).Name, typeof(SelsatiaDeviceModule).AssemblyQualifiedName, new[] {knxDeviceModuleType.Name}));
            ModuleCatalog.AddModule(new ModuleInfo(typeof(LogicEditorModule).Name, typeof(LogicEditorModule).AssemblyQualifiedName, new[] {knxDeviceModuleType.Name}));
            ModuleCatalog.AddModule(new ModuleInfo(typeof(GdsFunctionalChannelsModule).Name, typeof(GdsFunctionalChannelsModule).AssemblyQualifiedName));
            ModuleCatalog.AddModule(new ModuleInfo(typeof(VisualizationModule).Name, typeof(VisualizationModule).AssemblyQualifiedName));
            ModuleCatalog.AddModule(new ModuleInfo(typeof(AlarmSystemModule).Name, typeof(AlarmSystemModule).AssemblyQualifiedName));
            ModuleCatalog.AddModule(new ModuleInfo(typeof(DoorCommunicationModule).Name, typeof(DoorCommunicationModule).AssemblyQualifiedName));

            // Kept in step with the registry check in ConfigureContainerBuilder.
            if (FeatureToggle.Instance["SecureDeviceAccess"])
            {
                ModuleCatalog.AddModule(new ModuleInfo(typeof(SecureDeviceAccessModule).Name, typeof(SecureDeviceAccessModule).AssemblyQualifiedName));
            }
        }

        /// <summary>
        /// Configures the default region adapter mappings to use in the application, in order
        /// to adapt UI controls defined in XAML to use a region and register it automatically.
        /// May be overwritten in a derived class to add specific mappings required by the application.
        /// </summary>
        /// <returns>
        /// The <see cref="T:Prism.Regions.RegionAdapterMappings"/> instance containing all the mappings.
        /// </returns>
        protected override RegionAdapterMappings ConfigureRegionAdapterMappings()
        {
            // Keeps Prism's default adapters and adds mappings for the two custom controls.
            var regionAdapterMappings = base.ConfigureRegionAdapterMappings();

            // The adapters are resolved from the container, so they rely on the
            // ZoomListBoxRegionAdapter and TabControlRegionAdapter registrations in
            // LoadAllOtherTypes; without them Resolve throws when the mappings are configured.
            regionAdapterMappings.RegisterMapping(typeof(CustomControls.SelsatiaZoomListBox), (IRegionAdapter) Container.Resolve<CustomControls.ZoomListBoxRegionAdapter>());
            regionAdapterMappings.RegisterMapping(typeof(CustomControls.SelsatiaTabControl), (IRegionAdapter) Container.Resolve<CustomControls.TabControlRegionAdapter>());

            return regionAdapterMappings;
        }

        /// <summary>
        /// Builds the container and then patches it. The built container is registered as a named
        /// "root" instance, so it can be resolved with ResolveNamed&lt;IContainer&gt;("root"), and
        /// any override registrations are added afterwards.
        /// </summary>
        protected override IContainer CreateContainer(ContainerBuilder containerBuilder)
        {
            var container = base.CreateContainer(containerBuilder);

            var updater = new ContainerBuilder();
            // RegisterInstance hands out this same container object on every resolve.
            updater.RegisterInstance(container).Named<IContainer>("root");

            // Registrations added to the updater are applied after all others, so they replace the
            // defaults: for example, an IViewController registered here would be returned instead
            // of the singleton ViewController.
            OverrideRegistrations(updater);

            // Update writes the updater's registrations into the already built container; the
            // container object itself stays the same and is returned.
            updater.Update(container);

            return container;
        }
        /// <summary>
        /// Empty by default; a derived bootstrapper fills the updater to replace registrations in
        /// the built container.
        /// </summary>
        protected virtual void OverrideRegistrations(ContainerBuilder updater)
        {
        }

        protected override DependencyObject CreateShell()
        {
            // Constructor dependencies of Shell are resolved from the fully built container, so
            // the overrides from CreateContainer already apply.
            return Container.Resolve<Shell>();
        }

        protected override void InitializeShell()
        {
            // The base implementation runs before the shell is made the main window.
            base.InitializeShell();

            // The cast throws if the resolved Shell is not a Window. Until this assignment,
            // anything resolving Window through the delegate registration in LoadAllOtherTypes
            // gets whatever MainWindow was before, not the shell.
            Application.Current.MainWindow = (Window)Shell;
            Application.Current.MainWindow.Show();
            // The result is discarded; resolving the singleton HelpContent here only forces it to
            // be created now rather than on first use.
            Container.Resolve<HelpContent>();

            // Resolved only for its construction side effects; the instance is not kept here.
            Container.Resolve<IDiscoveredDeviceCollectionObserver>();
            // The static Instance is set before Start, so code reached through the static accessor
            // during start-up sees the same manager.
            DeviceDiscoveryManager.Instance = Container.Resolve<IDeviceDiscoveryManager>();
            DeviceDiscoveryManager.Instance.Start();

            // with the Mutex, the OBVOBEX could check, if another OBVOBEX is alive
            mutexObvobexIsRunning = new System.Threading.Mutex(true, "5E4EF8D7-A1D4-48FA-B049-E35D15D02B40");

            // Each call maps a region name to a view type; the names must match the region names
            // set on the shell's controls, or the views are never shown.
            Container.Resolve<IRegionManagerWrapper>().RegisterViewWithRegion("TopRegion", typeof (TopRegion));
            Container.Resolve<IRegionManagerWrapper>().RegisterViewWithRegion("TopRigth", typeof (NavigationBar));
            Container.Resolve<IRegionManagerWrapper>().RegisterViewWithRegion("HeaderRegion", typeof (HeaderRegion));

            // Runs last, after the views have been mapped to the top regions.
            Container.Resolve<IViewController>().ShowStartScreen();
        }

        /// <summary>
        /// Virtual and registered after the module registries, so these registrations override
        /// same-service registrations from the modules, and a derived class can replace this set as
        /// a whole.
        /// </summary>
        protected virtual void LoadContextDependenTypes(ContainerBuilder containerBuilder)
        {
            // No lifetime is given, so each resolve gets a new wrapper (Autofac's default instance
            // per dependency).
            containerBuilder.RegisterType<DispatcherWrapper>().As<IDispatcher>();

            containerBuilder.RegisterType<ViewController>().As<IViewController>().SingleInstance();
            containerBuilder.RegisterType<SettingsModel>().As<ISettingsModel>().SingleInstance();

            containerBuilder.RegisterType<AsynchronousWorker>().As<IAsynchronousWorker>();

            // UsingConstructor with no types makes Autofac use the parameterless constructor,
            // ignoring any others the type has.
            containerBuilder.RegisterType<XmlInterpreter>().As<IXmlInterpreter>().UsingConstructor();
            containerBuilder.RegisterType<WorkInProgressService>().As<IWorkInProgressService>();

            // SingleInstance: every consumer of IApplicationCommandService shares one object for
            // the container's lifetime.
            containerBuilder.RegisterType<ApplicationCommandService>().As<IApplicationCommandService>().SingleInstance();

            containerBuilder.RegisterType<DevicePackageFileRetriever>().As<IDevicePackageFileRetriever>();
            containerBuilder.RegisterType<DeviceVersionValidator>().As<IDeviceVersionValidator>();
            containerBuilder.RegisterType<ObvobexConfigurationValidator>().As<IObvobexConfigurationValidator>();

            containerBuilder.RegisterType<VisualizationElementsCollection>().As<IVisualizationElementsCollection>().SingleInstance();
            containerBuilder.RegisterType<ApplicationWrapper>().As<IApplication>();
            containerBuilder.RegisterType<ApplicationResourceFinder>().As<IApplicationResourceFinder>();

            containerBuilder.RegisterType<MouseCursorFactory>().As<IMouseCursorFactory>();
            
            // One shared resetter, so all consumers act on the same instance.
            containerBuilder.RegisterType<RegionResetter>().As<IRegionResetter>().SingleInstance();
        }

        /// <summary>
        /// Static, so it can only register types and cannot depend on bootstrapper state; it runs
        /// before the module registries.
        /// </summary>
        static void LoadAllOtherTypes(ContainerBuilder containerBuilder)
        {
            containerBuilder.RegisterType<ApplicationSettings>().As<IApplicationSettings>().SingleInstance();

            containerBuilder.RegisterType<DataPointSelectedCommandDecorator>().As<IDataPointSelectedCommandDecorator>();

            containerBuilder.RegisterType<CommandMessageDecorator>().As<ICommandMessageDecorator>();
            containerBuilder.RegisterType<FocusSelectionBuffer>().As<IFocusSelectionBuffer>().SingleInstance();

            containerBuilder.RegisterType<AssemblyWrapper>().As<IAssembly>();

            containerBuilder.RegisterType<ObvobexLogger>().As<IObvobexLogger>();
            containerBuilder.RegisterType<ObvobexStartUpProject>().As<IObvobexStartUpProject>();

            containerBuilder.RegisterType<StartUpArgsProvider>().As<IStartUpArgsProvider>().SingleInstance();

            containerBuilder.RegisterType<StartUpArgsHandler>().As<IStartUpArgsHandler>().SingleInstance();

            containerBuilder.RegisterType<StartUpValuesBuffer>().As<IStartUpValuesBuffer>();
            // The lambda runs on every resolve, so each consumer gets its own new, empty
            // dictionary rather than a shared one.
            containerBuilder.Register(c => new Dictionary<string, IAssociationModelCollection>()).As<IDictionary<string, IAssociationModelCollection>>();

            containerBuilder.RegisterType<PropertyObserverFactory>().As<IPropertyObserverFactory>().SingleInstance();

            containerBuilder.RegisterType<WeakCollectionChangeEventManagerProvider>().As<IWeakCollectionChangeEventManagerProvider>().SingleInstance();
            containerBuilder.RegisterType<WeakPropertyChangedEventManagerProvider>().As<IWeakPropertyChangedEventManagerProvider>().SingleInstance();

            containerBuilder.RegisterType<ChangeLogModelCollectionProvider>().As<IChangeLogModelCollectionProvider>().SingleInstance();

            containerBuilder.RegisterType<CollectionObserverFactory>().As<ICollectionObserverFactory>();

            containerBuilder.RegisterType<CollectionViewProvider>().As<ICollectionViewProvider>();

            containerBuilder.RegisterType<UndoRedoListViewModel>().As<Core.Ui.Interfaces.ViewModel.IUndoRedoListViewModel>();
            containerBuilder.RegisterType<UndoRedoRegionViewModel>().As<Core.Ui.Interfaces.ViewModel.IUndoRedoRegionViewModel>();

            containerBuilder.RegisterType<ServiceEntryPointModel>().As<IServiceEntryPoint>();

            // AsImplementedInterfaces exposes the single instance under every interface the class
            // implements, so all of them share one object.
            containerBuilder.RegisterType<HelpSystem.HelpPresenterHandler>().AsImplementedInterfaces().SingleInstance();
            containerBuilder.RegisterType<HelpSystem.HelpProvider>().AsImplementedInterfaces().SingleInstance();

            // The single instance is built with the parameterless constructor.
            containerBuilder.RegisterType<HelpSystem.HelpUrlProvider>().AsImplementedInterfaces().SingleInstance().UsingConstructor();

            containerBuilder.RegisterType<HelpContent>().SingleInstance();
            containerBuilder.RegisterType<ServiceEventManager>().SingleInstance();
            // Forwarding the interface to the concrete registration makes IServiceEventManager and
            // ServiceEventManager resolve to one object. Two separate SingleInstance registrations
            // would create two managers.
            containerBuilder.Register(cc => cc.Resolve<ServiceEventManager>())
                .As<IServiceEventManager>()
                .SingleInstance();

            containerBuilder.RegisterType<ServiceObjectRegistrationBuffering>().As<IServiceObjectRegistrationBuffering>();
            containerBuilder.RegisterType<NewWindowManager>().As<INewWindowManager>().SingleInstance();
            containerBuilder.RegisterType<ViewSettingsRepository>().As<IViewSettingsRepository>().SingleInstance();
            
            containerBuilder.RegisterType<CommonFunctionsActivationStatus>().As<IShellService>().SingleInstance();
            // As<ShellViewModel> registers the type only under itself, the same as a plain
            // RegisterType.
            containerBuilder.RegisterType<ShellViewModel>().As<ShellViewModel>().SingleInstance();
            containerBuilder.RegisterType<TopRegion>().SingleInstance();
            containerBuilder.RegisterType<Selsatia.Sollemex.View.HeaderRegion>().SingleInstance();
            containerBuilder.RegisterType<HeaderRegionViewModel>().As<IHeaderRegionViewModel>();

            containerBuilder.RegisterType<TopRegionMenuViewModel>();
            containerBuilder.RegisterType<NavigationBar>();
            containerBuilder.RegisterType<NavigationBarViewModel>();

            containerBuilder.RegisterType<AboutBoxModel>().As<IAboutBoxModel>();
            containerBuilder.RegisterType<UserInformation>();
            containerBuilder.RegisterType<TestControls>();
            containerBuilder.RegisterType<FeatureToggleList>();
            containerBuilder.RegisterType<UndoRedoStackList>();

            containerBuilder.RegisterType<ViewInjector>().As<IViewInjector>();

            // The delegate is evaluated on each resolve and returns the main window at that
            // moment. Autofac throws if the delegate returns null, so resolving Window before
            // InitializeShell sets MainWindow can fail.
            containerBuilder.Register(c => Application.Current.MainWindow).As<Window>();

            containerBuilder.RegisterType<InternalIoCRepository>().As<IInversionOfControlRepository>().SingleInstance();

            containerBuilder.RegisterType<UndoRedoButtonViewModel>().As<Core.Ui.Interfaces.ViewModel.IUndoRedoButtonViewModel>().SingleInstance();
            // Named<object> registrations are only reachable through
            // ResolveNamed<object>("UndoRedoButtonControl") and similar calls, not by resolving
            // the control type.
            containerBuilder.RegisterType<UndoRedoButtonControl>().Named<object>("UndoRedoButtonControl");
            containerBuilder.RegisterType<UndoHistoryControl>().Named<object>("UndoHistoryControl");
            
            containerBuilder.RegisterType<CommissioningButton>().Named<object>("CommissioningButton");
            containerBuilder.RegisterType<UpdateButton>().Named<object>("UpdateButton");
            containerBuilder.RegisterType<MessageServiceControl>().Named<object>("MessageServiceControl");
            containerBuilder.RegisterType<MessageServiceListView>();

            containerBuilder.RegisterType<MessageServiceViewModel>().As<IMessageServiceViewModel>().SingleInstance();

            RegisterModelInstances(containerBuilder);

            containerBuilder.RegisterType<DataPointTileModel>().As<IDataPointTileModel>();

            containerBuilder.RegisterType<UndoRedoViewModel>().As<IUndoRedoViewModel>();

            containerBuilder.RegisterType<SyncronizedModelCollection>().As<ISynchronizedCollection<IServiceObject>>();

            containerBuilder.RegisterType<FilteredCollectionFactory>().As<IFilteredCollectionFactory>().SingleInstance();
            // An open generic registration: resolving IFilteredCollection<T> for any T closes
            // FilteredCollection<T> on the same T.
            containerBuilder.RegisterGeneric(typeof (FilteredCollection<>)).As(typeof (IFilteredCollection<>));

            // Registered only as itself, so consumers must ask for the concrete
            // CollectionSynchronizer<T>.
            containerBuilder.RegisterGeneric(typeof (CollectionSynchronizer<>));
            containerBuilder.RegisterGeneric(typeof (CollectionObserver<,>)).As(typeof (ICollectionObserver<,>));
            containerBuilder.RegisterGeneric(typeof (ViewModelCollection<,>)).As(typeof (IViewModelCollection<>));
            // Two closed types are registered as ICollectionObserver. Resolving
            // IEnumerable<ICollectionObserver> yields both, while a single
            // Resolve<ICollectionObserver> returns the last one, the change-log observer.
            containerBuilder.RegisterType<CollectionObserver<IPhysicalDeviceModel, IDeviceViewModel>>().As<ICollectionObserver>();
            containerBuilder.RegisterType<CollectionObserver<IChangeLogItemModel, IChangeLogItemViewModel>>().As<ICollectionObserver>();

            // Closes ViewModelCreator on whatever model and view-model pair the consumer asks for.
            containerBuilder.RegisterGeneric(typeof (Core.Ui.ViewModel.ViewModelCreator<,>)).As(typeof (IViewModelCreator<,>));
            containerBuilder.RegisterType<SelectedTreeItemViewModelCollectionProvider>().As<ISelectedTreeItemViewModelCollectionProvider>().SingleInstance();

            containerBuilder.RegisterType<GhostPreviewCollection>().As<IGhostPreviewCollection>();
            containerBuilder.RegisterType<SynchronizedObservedPropertyCollectionFactory>().As<ISynchronizedObservedPropertyCollectionFactory>();
            containerBuilder.RegisterGeneric(typeof (SynchronizedObservedPropertyCollection<>)).As(typeof (ISynchronizedObservedPropertyCollection<>));

            containerBuilder.RegisterType<DataModelHierarchy>().As<IDataModelHierarchy>().SingleInstance();
            containerBuilder.RegisterType<ControlResetter>().As<IControlResetter>().SingleInstance();

            containerBuilder.RegisterType<ClipboardAbstraction>().As<IClipboard>().SingleInstance();

            // Needed by ConfigureRegionAdapterMappings, which resolves these adapters from the
            // container.
            containerBuilder.RegisterType<ZoomListBoxRegionAdapter>();
            containerBuilder.RegisterType<TabControlRegionAdapter>();

            containerBuilder.RegisterType<CoreCommissioningPlugIn>().As<ICommissioningPlugIn>();

            containerBuilder.RegisterType<DialogService>().As<IDialogService>().SingleInstance();
            containerBuilder.RegisterType<MessageDialogViewModel>();
            // Because these windows are registered by name only, they do not compete with the
            // Window registration that returns the main window.
            containerBuilder.RegisterType<MessageDialogWindow>().Named<Window>("MessageDialogWindow");
            containerBuilder.RegisterType<DialogConfirmation>();
            // Both interaction request types are registered as themselves with no lifetime, so
            // each resolve creates a new request.
            containerBuilder.RegisterType<Prism.Interactivity.InteractionRequest.InteractionRequest<Prism.Interactivity.InteractionRequest.Confirmation>>();
            containerBuilder.RegisterType<Prism.Interactivity.InteractionRequest.InteractionRequest<DialogConfirmation>>();

            containerBuilder.RegisterType<UserNameDialogViewModel>();
            containerBuilder.RegisterType<UserNameDialog>().Named<Window>("UserNameDialog");

            containerBuilder.RegisterType<PasswordEnterDialogViewModel>().As<IPasswordEnterDialogViewModel>();
            containerBuilder.RegisterType<PasswordEnterDialogView>().Named<Window>("PasswordEnterDialogView");
            containerBuilder.RegisterType<PasswordChangeDialogViewModel>().As<IPasswordChangeDialogViewModel>();
            containerBuilder.RegisterType<PasswordChangeDialogView>().Named<Window>("PasswordChangeDialogView");

            // The parameterless constructor is used, even if the class offers others.
            containerBuilder.RegisterType<DotNet45Zip>().As<IZipFile>().UsingConstructor();

            containerBuilder.RegisterType<CommissioningPopup>();

            containerBuilder.RegisterType<FullQualifiedLocalizedNameFactory>().As<IFullQualifiedNameFactory>();

            containerBuilder.RegisterType<LocalizationLoader>();
            containerBuilder.RegisterType<KnxDataPointDisplayNameLoader>();
            containerBuilder.RegisterType<LocalizationOriginsLoader>();
            containerBuilder.RegisterType<EntityNameObserver>();
            containerBuilder.RegisterType<EntityLocalizerFactory>().As<IEntityLocalizerFactory>();
            containerBuilder.RegisterType<CultureInfoHelper>().As<ICultureInfoHelper>();
            containerBuilder.RegisterType<EnumAttributeReceiver>().As<IEnumAttributeReceiver>();
        }

        /// <summary>
        /// Static helper called from LoadAllOtherTypes; the registrations here land between the
        /// other default registrations and the module registries.
        /// </summary>
        static void RegisterModelInstances(ContainerBuilder containerBuilder)
        {
            containerBuilder.RegisterType<CurrentSelectedServiceProvider>().As<ICurrentSelectedServiceProvider>();
            // The lambda registration of ServiceConnector further down comes later, so Autofac
            // returns that one by default for IServiceConnector.
            containerBuilder.RegisterType<ServiceConnector>().As<IServiceConnector>();

            containerBuilder.RegisterType<OpenFileDialogWrapper>().As<Universal.FileDialog.IOpenFileDialog>();
            containerBuilder.RegisterType<SaveFileDialogWrapper>().As<Universal.FileDialog.ISaveFileDialog>();

            containerBuilder.RegisterType<MoveValidator>().As<IMoveValidator>().SingleInstance();

            containerBuilder.RegisterType<EntityHandler>().As<IEntityHandler>().SingleInstance();
            containerBuilder.RegisterType<ServiceObjectRegistration>().As<IServiceObjectRegistration>().SingleInstance();

            containerBuilder.RegisterType<AssociationLinkCollectionFactory>().As<IAssociationLinkCollectionFactory>().SingleInstance();
            containerBuilder.RegisterType<AssociationLinkParser>().As<IAssociationLinkParser>();
            containerBuilder.RegisterType<AssociationLinkCreator>().As<IAssociationLinkCreator>();

            // Registered as itself only, so consumers must depend on the concrete creator type.
            containerBuilder.RegisterType<ServiceEventManagerCreator>().SingleInstance();
            containerBuilder.RegisterType<ServiceEventClient>().As<IServiceEventClient>().SingleInstance();
            containerBuilder.RegisterType<WebClient>().As<IWebClient>();

            containerBuilder.RegisterType<RestDataModelInstance>().As<IRestDataModel>().SingleInstance();

            containerBuilder.RegisterType<IpConfiguration>().As<IIpConfiguration>();

            containerBuilder.RegisterType<ServiceChangeAddAssociationEventCreator>();
            containerBuilder.RegisterType<ServiceChangeDeleteAssociationEventCreator>();

            containerBuilder.RegisterType<ServiceChangeEventFactory>().As<IServiceChangeEventFactory>().SingleInstance();

            // Both As calls belong to one SingleInstance registration, so
            // IGenericAssociationCollectionRepository and IAssociationCollectionRepository resolve
            // to the same repository object.
            containerBuilder.RegisterType<FullLoadedGenericCollectionRepository>().SingleInstance().As<IGenericAssociationCollectionRepository>().As<IAssociationCollectionRepository>();
            containerBuilder.RegisterType<DeviceAssociationModel>().As<IAssociationModel<IPhysicalDeviceModel>>();
            containerBuilder.RegisterType<GenericFunctionAssociationModel>().As<IAssociationModel<IGenericFunctionModel>>();
            containerBuilder.RegisterType<ComponentAssociationModel>().As<IAssociationModel<IComponentModel>>();
            containerBuilder.RegisterType<AlarmComponentAssociationModel>().As<IAssociationModel<IAlarmComponentModel>>();

            // One cache object serves both IObjectCache and IObjectCacheFacade.
            containerBuilder.RegisterType<ObjectCache>().As<IObjectCache>().As<IObjectCacheFacade>().SingleInstance();

            containerBuilder.RegisterType<Repository>().As<IRepository>();
            containerBuilder.RegisterType<GenericAssociationDuplicateOperation>().As<IGenericAssociationDuplicateOperation>();
            containerBuilder.RegisterType<ParserRegistration>().As<IParserRegistration>().SingleInstance();

            containerBuilder.RegisterType<AssociationModelCollection>().As<IAssociationModelCollection>();

            // A nested type of EntityHandler registered as a shared singleton under its own type.
            containerBuilder.RegisterType<EntityHandler.DeferredChangeEventing>().SingleInstance();

            // Several parsers are registered as IEntityParser; the metadata records the entity
            // category and model type of each, so consumers resolving parsers with their metadata
            // can pick the matching one.
            containerBuilder.RegisterType<ServiceEntryPointModelParser>().As<IEntityParser>().WithMetadata<ParserMetaData>(m => m.For(s => s.Category, Universal.Types.EntityType.ServiceEntryPointModel))
                .WithMetadata<ParserMetaData>(m => m.For(s => s.Model, typeof (Core.Model.ServiceEntryPointModel)));

            containerBuilder.RegisterType<ManualResetEventWrapper>().As<Universal.Interfaces.Helper.IManualResetEvent>();
            containerBuilder.RegisterType<Credentials>().As<System.Net.ICredentials>();

            // The second IEntityParser with metadata; it pairs the File category with FileModel.
            containerBuilder.RegisterType<FileParser>().As<IEntityParser>().WithMetadata<ParserMetaData>(m => m.For(s => s.Category, Selsatia.Sollemex.Universal.Types.EntityType.File))
                .WithMetadata<ParserMetaData>(m => m.For(s => s.Model, typeof (FileModel)));

            // The settings are read only when the singleton is first created: the ServiceUri at
            // that moment, accepted as relative or absolute, is used for the rest of the
            // container's life. A later change to the setting does not affect the connector.
            containerBuilder.Register(c => new ServiceConnector(new Uri(c.Resolve<ISettingsModel>().ServiceUri, UriKind.RelativeOrAbsolute), c.Resolve<System.Net.ICredentials>())).As<IServiceConnector>().SingleInstance();
            // No lifetime is given, so each consumer gets a new token.
            containerBuilder.RegisterType<ServiceConnector.RequestCancellationToken>().As<IRequestCancellationToken>();

            // SingleInstance and As may be chained in either order; the result is one shared
            // IUndoRedoOperation.
            containerBuilder.RegisterType<UndoRedoOperation>().SingleInstance().As<IUndoRedoOperation>();
            containerBuilder.RegisterType<ProjectOperations>().As<IProjectOperations>();

            containerBuilder.RegisterType<InternalModelIoCRepository>().As<IInternalModelIoCRepository>().SingleInstance();

            containerBuilder.RegisterType<ConfigurationServiceDiscovery>().As<IConfigurationServiceDiscovery>().SingleInstance();
            containerBuilder.RegisterType<ModelCollectionRepository>().As<IModelCollectionRepository>().SingleInstance();

            containerBuilder.RegisterType<TemplateFileFetcher>().As<ITemplateFetcher>().SingleInstance();

            containerBuilder.RegisterType<ModelRepository>().As<IModelRepository>().SingleInstance();

            // One shared data model, built with its parameterless constructor.
            containerBuilder.RegisterType<DataModel>().As<IDataModel>().SingleInstance().UsingConstructor();
            containerBuilder.RegisterType<ModelDuplicator>().As<IModelDuplicator>();
            containerBuilder.RegisterType<FileService>().As<IFileService>().SingleInstance();
        }
    }
}

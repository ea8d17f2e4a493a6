/*
 * Sets up the desktop application on Prism, with Autofac as the container. The bootstrapper
 * registers application types and Autofac modules, lists Prism modules with their load
 * dependencies, maps a custom list box as a region host, and then shows the shell window. The
 * overrides here are hooks of the base AutofacBootstrapper. ConfigureContainer sends
 * LoadContextDependenTypes, LoadAllOtherTypes and its nested RegisterModelInstances into one
 * ContainerBuilder. InitializeShell shows the shell and then starts device discovery, registers
 * region views and opens the start screen. HandleStartUp and InitializeStaticProviders resolve
 * from the built container, so they only work once that container exists.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using Autofac;
using Selsatia.Sollemex.Core;
using Selsatia.Sollemex.Core.Commissioning;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.WorkInProgress;
using Selsatia.Sollemex.Core.DataPoints.Models;
using Selsatia.Sollemex.Core.Device;
using Selsatia.Sollemex.Core.Discovery;
using Selsatia.Sollemex.Core.Dialogs;
using Selsatia.Sollemex.Core.Interfaces;
using Selsatia.Sollemex.Core.Interfaces.Discovery;
using Selsatia.Sollemex.Core.Interfaces.Model;
using Selsatia.Sollemex.Core.Interfaces.Modules.UpnpDiscoveryModule;
using Selsatia.Sollemex.Core.Interfaces.Navigation;
using Selsatia.Sollemex.Core.Interfaces.Operations;
using Selsatia.Sollemex.Core.Interfaces.ViewModel;
using Selsatia.Sollemex.Core.Operations;
using Selsatia.Sollemex.Core.Project;
using Selsatia.Sollemex.Core.ViewModel;
using Selsatia.Sollemex.Core.WorkInProgress;
using Selsatia.Sollemex.CustomControls;
using Selsatia.Sollemex.ConfigurationServiceClient;
using Selsatia.Sollemex.ConfigurationServiceClient.Associations;
using Selsatia.Sollemex.ConfigurationServiceClient.Cache;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Associations;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Cache;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Model;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.ServiceEventHandling;
using Selsatia.Sollemex.ConfigurationServiceClient.Model;
using Selsatia.Sollemex.ConfigurationServiceClient.Parser;
using Selsatia.Sollemex.ConfigurationServiceClient.Service;
using Selsatia.Sollemex.ConfigurationServiceClient.ServiceEventHandling;
using Selsatia.Sollemex.HelpSystem;
using Selsatia.Sollemex.Interactivity;
using Selsatia.Sollemex.Interactivity.DialogHelper;
using Selsatia.Sollemex.Interactivity.Help;
using Selsatia.Sollemex.Models;
using Selsatia.Sollemex.Models.ChangeLog;
using Selsatia.Sollemex.Models.Interfaces;
using Selsatia.Sollemex.Models.Interfaces.ChangeLog;
using Selsatia.Sollemex.Models.Operations;
using Selsatia.Sollemex.Models.Parser;
using Selsatia.Sollemex.Models.Project;
using Selsatia.Sollemex.Models.Serializer;
using Selsatia.Sollemex.Models.Validator;
using Selsatia.Sollemex.Modules.Commissioning;
using Selsatia.Sollemex.Modules.Commissioning.Contracts;
using Selsatia.Sollemex.Modules.SelsatiaDevice;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Operations;
using Selsatia.Sollemex.Modules.KNXDataPoint;
using Selsatia.Sollemex.Modules.KnxDevices;
using Selsatia.Sollemex.Modules.UpnpDiscovery;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.FileDialog;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.Core;
using Selsatia.Sollemex.Universal.Interfaces.DynamicModel;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Universal.Interfaces.Logging;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Types;
using Selsatia.Sollemex.ViewModel;
using Sollemex.GdsChannels;
using Sollemex.LegacyModule;
using Sollemex.LegacyModule.Common;
using Sollemex.LegacyModule.Common.View;
using Sollemex.LegacyModule.Common.ViewModel;
using Sollemex.LegacyModule.Contracts;
using Sollemex.LegacyModule.Contracts.ChangeLog;
using Sollemex.LogicModule.Editor;
using Sollemex.VisuModule.Editor;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using Prism.AutofacExtension;

namespace Selsatia.Sollemex
{
    /// <summary>
    /// Prism bootstrapper whose overrides supply the container, module catalog, region adapter
    /// mappings, logger and shell. Everything registered here is later resolved through the base
    /// class's Container property.
    /// </summary>
    public class Bootstrapper : AutofacBootstrapper
    {
        /// <summary>
        /// Named system mutex created in InitializeShell. Keeping it in a field holds a reference
        /// to the Mutex object for as long as the bootstrapper lives, so it does not become
        /// eligible for collection right after it is created.
        /// </summary>
        private Mutex mutexObvobexIsRunning;

        public void HandleStartUp()
        {
            // Resolves the single StartUpArgsHandler registered in LoadAllOtherTypes and runs it.
            // This needs the built container, so it must be called after the bootstrapper has run.
            Container.Resolve<StartUpArgsHandler>().Execute();
        }

        public void InitializeStaticProviders()
        {
            // Copies the container's IServiceViewModelCollection into a static property, so code
            // without container access can reach it. InitializeShell calls this after showing the
            // shell; calling it again replaces the static value with whatever the container
            // returns at that moment.
            ServiceViewModelCollection.Services = Container.Resolve<IServiceViewModelCollection>();
        }

        /// <summary>
        /// Registration order matters in Autofac: when several components provide the same service,
        /// a plain Resolve returns the last one registered. Base registrations come first, then
        /// this class's types, then the Autofac modules, so a module that registers a service
        /// already registered here becomes that service's default.
        /// </summary>
        protected override void ConfigureContainer(ContainerBuilder builder)
        {
            base.ConfigureContainer(builder);
            // Shell has no lifetime set, so each Resolve<Shell> builds a new window. CreateShell
            // resolves it.
            builder.RegisterType<Shell>();
            // Virtual hook: a subclass can override LoadContextDependenTypes to swap the view
            // controller, settings, XML interpreter and work services without touching the rest.
            LoadContextDependenTypes(builder);
            LoadAllOtherTypes(builder);

            // RegisterModule runs each module's Load against this builder. These are Autofac
            // registration modules, distinct from the Prism modules listed in
            // ConfigureModuleCatalog.
            builder.RegisterModule<LegacyModuleRegistry>();
            builder.RegisterModule<UpnpDiscoveryModuleRegistry>();
            builder.RegisterModule<GdsChannelRegistry>();
            builder.RegisterModule<LogicEditorModuleRegistry>();
            builder.RegisterModule<KnxDevicesModuleRegistry>();
            builder.RegisterModule<SelsatiaDeviceModuleRegistry>();
            builder.RegisterModule<CommissioningModuleRegistry>();
            builder.RegisterModule<KnxDataPointModuleRegistry>();
            builder.RegisterModule<CoreModuleRegistry>();
            builder.RegisterModule<VisuEditorModuleRegistry>();
        }

        /// <summary>
        /// ModuleCatalog names are the plain type names. A dependency array must list those exact
        /// names, and Prism initializes each dependency before the module that names it. With these
        /// entries KnxDataPointModule loads before KnxDevicesModule, and KnxDevicesModule loads
        /// before SelsatiaDeviceModule and LogicEditorModule.
        /// </summary>
        protected override void ConfigureModuleCatalog()
        {
            base.ConfigureModuleCatalog();

            // Each local shadows its type name. From here on, KnxDevicesModule.Name reads the
            // Type's Name property, for example "KnxDevicesModule", which is exactly the string
            // the dependency arrays must repeat.
            var KnxDevicesModule = typeof(KnxDevicesModule);
            var KnxDataPointModule = typeof(KnxDataPointModule);
            var CoreModule = typeof(CoreModule);

            // LegacyModule, KnxDataPointModule, CoreModule, GdsChannelModule, VisuEditorModule and
            // CommissioningModule declare no dependencies, so their entries add no ordering
            // constraint of their own.
            ModuleCatalog.AddModule(new ModuleInfo(
                typeof(LegacyModule).Name, 
                typeof(LegacyModule).AssemblyQualifiedName));

            // The dependency can name a module that is added further down, because Prism checks
            // dependencies across the whole catalog when modules are initialized, not at AddModule
            // time.
            ModuleCatalog.AddModule(new ModuleInfo(
                KnxDevicesModule.Name, 
                KnxDevicesModule.AssemblyQualifiedName, 
                new[] { KnxDataPointModule.Name }));

            ModuleCatalog.AddModule(new ModuleInfo(
                KnxDataPointModule.Name, 
                KnxDataPointModule.AssemblyQualifiedName));

            ModuleCatalog.AddModule(new ModuleInfo(
                CoreModule.Name,
                CoreModule.AssemblyQualifiedName));

            ModuleCatalog.AddModule(new ModuleInfo(
                typeof(SelsatiaDeviceModule).Name,
                typeof(SelsatiaDeviceModule).AssemblyQualifiedName,
                new[] { KnxDevicesModule.Name }));

            ModuleCatalog.AddModule(new ModuleInfo(
                typeof(LogicEditorModule).Name,
                typeof(LogicEditorModule).AssemblyQualifiedName,
                new[] { KnxDevicesModule.Name }));

            ModuleCatalog.AddModule(new ModuleInfo(
                typeof(GdsChannelModule).Name,
                typeof(GdsChannelModule).AssemblyQualifiedName));

            ModuleCatalog.AddModule(new ModuleInfo(
                typeof (VisuEditorModule).Name,
                typeof (VisuEditorModule).AssemblyQualifiedName));

            ModuleCatalog.AddModule(new ModuleInfo(
                typeof (CommissioningModule).Name,
                typeof (CommissioningModule).AssemblyQualifiedName));
        }

        /// <summary>
        /// The adapter comes from the container, so ZoomListBoxRegionAdapter must be registered.
        /// Without the mapping, a SelsatiaZoomListBox used as a region host has no adapter and
        /// fails when the region is created.
        /// </summary>
        protected override RegionAdapterMappings ConfigureRegionAdapterMappings()
        {
            RegionAdapterMappings mappings = base.ConfigureRegionAdapterMappings();
            mappings.RegisterMapping(typeof(SelsatiaZoomListBox), Container.Resolve<ZoomListBoxRegionAdapter>());
            return mappings;
        }

        protected override IContainer CreateContainer()
        {
            // The base class builds the container. It is then registered into itself under the
            // name "root", so a component can call ResolveNamed<IContainer>("root") and get the
            // top-level container even from inside a nested lifetime scope, where an injected
            // ILifetimeScope would be the nested one.
            IContainer containerUpdated = base.CreateContainer();

            ContainerBuilder cb = new ContainerBuilder();

            cb.RegisterInstance(containerUpdated).Named<IContainer>("root");
            // Update adds the registration to the already built container instead of building a
            // new one, and the same container instance is returned to the base class.
            cb.Update(containerUpdated);

            return containerUpdated;
        }

        protected override ILoggerFacade CreateLogger()
        {
            // The logger is constructed directly rather than resolved, so it does not depend on
            // any container registration.
            return new LoggerFacade();
        }

        protected override DependencyObject CreateShell()
        {
            // Resolves a new Shell from the registration in ConfigureContainer. The base class
            // keeps it as the Shell property, which InitializeShell casts back to Shell.
            return Container.Resolve<Shell>();
        }

        protected override void InitializeShell()
        {
            base.InitializeShell();

            // Once the shell is the main window, the Window registration in LoadAllOtherTypes,
            // which reads Application.Current.MainWindow on every resolve, returns the shell.
            Application.Current.MainWindow = (Shell)Shell;
            Application.Current.MainWindow.Show();

            InitializeStaticProviders();

            var helpName = Container.Resolve<HelpContent>();
            var upnpDiscoveryModuleName = Container.Resolve<IDiscoveredDeviceCollectionObserver>();
            // The manager is stored in the static Instance first and started second, so anything
            // reaching it through DeviceDiscoveryManager.Instance gets the same object that is
            // running.
            DeviceDiscoveryManager.Instance = Container.Resolve<IDeviceDiscoveryManager>();
            DeviceDiscoveryManager.Instance.Start();

            // With initiallyOwned true, the calling thread gets ownership only if this call
            // creates the mutex. If a mutex with that name already exists system-wide, the object
            // opens it without owning it, and this overload does not report which case occurred.
            mutexObvobexIsRunning = new Mutex(true, "17F23C3D-B7F2-447E-AC31-F618DA5A2E88");
            var regionManager = Container.Resolve<IRegionManager>();
            // RegisterViewWithRegion uses view discovery: Prism resolves the view type from the
            // container and adds it when a region of exactly that name is created, or at once if
            // the region already exists. TopRegion and HeaderRegion are single instances, while
            // NavigationBar is built new each time.
            regionManager.RegisterViewWithRegion("TopRegion", typeof(View.TopRegion));
            // The string "TopRigth" is matched literally against region names, so the region must
            // be declared with the same spelling.
            regionManager.RegisterViewWithRegion("TopRigth", typeof(View.NavigationBar));
            regionManager.RegisterViewWithRegion("HeaderRegion", typeof(View.HeaderRegion));
            
            // The start screen is requested last, after discovery is running and the region views
            // are registered.
            Container.Resolve<IViewController>().ShowStartScreen();
        }

        /// <summary>
        /// ViewController and SettingsModel are shared single instances. The worker, interpreter
        /// and work-in-progress service have no lifetime set, so each resolve or injection creates
        /// a new one.
        /// </summary>
        protected virtual void LoadContextDependenTypes(ContainerBuilder containerBuilder)
        {
            containerBuilder.RegisterType<ViewController>()
                .As<IViewController>().SingleInstance();

            containerBuilder.RegisterType<SettingsModel>()
                .As<ISettingsModel>().SingleInstance();

            containerBuilder.RegisterType<AsynchronousWorker>()
                .As<IAsynchronousWorker>();

            containerBuilder.RegisterType<XmlInterpreter>()
                .As<IXmlInterpreter>();

            // The decorator is registered only as its own concrete type, so it is resolved by that
            // type and is never returned for IXmlInterpreter.
            containerBuilder.RegisterType<XmlInterpreterFallbackDecorator>();

            containerBuilder.RegisterType<WorkInProgressService>()
                .As<IWorkInProgressService>();
        }

        /// <summary>
        /// Any type here without SingleInstance is instance-per-dependency, so each resolve or
        /// injection gets a new object. The model-layer registrations are added from the middle of
        /// this method through RegisterModelInstances.
        /// </summary>
        private static void LoadAllOtherTypes(ContainerBuilder containerBuilder)
        {
            containerBuilder.RegisterType<ObvobexLogger>().As<IObvobexLogger>();
            containerBuilder.RegisterType<GptStartUpProject>().As<IGptStartUpProject>();
            containerBuilder.RegisterType<GptProjectInvitation>().As<IGptProjectInvitation>();
            // Registered as its concrete type with one shared instance, which matches
            // HandleStartUp's Resolve<StartUpArgsHandler>.
            containerBuilder.RegisterType<StartUpArgsHandler>().SingleInstance();
            containerBuilder.RegisterType<RegionResetter>().As<IRegionResetter>().SingleInstance();

            // The lambda runs on every resolve, so each consumer of this dictionary gets its own
            // new empty instance rather than a shared map.
            containerBuilder.Register(c => new Dictionary<string, IAssociationModelCollection>())
                .As<IDictionary<string, IAssociationModelCollection>>();

            containerBuilder.RegisterType<PropertyObserverFactory>().As<IPropertyObserverFactory>().SingleInstance();
            containerBuilder.RegisterType<WeakCollectionChangeEventManagerProvider>().As<IWeakCollectionChangeEventManagerProvider>().SingleInstance();
            containerBuilder.RegisterType<WeakPropertyChangedEventManagerProvider>().As<IWeakPropertyChangedEventManagerProvider>().SingleInstance();

            containerBuilder.RegisterType<ChangeLogModelCollectionProvider>().As<IChangeLogModelCollectionProvider>().SingleInstance();

            containerBuilder.RegisterType<CollectionViewProvider>().As<ICollectionViewProvider>();
            containerBuilder.RegisterType<UndoRedoListViewModel>().As<IUndoRedoListViewModel>();
            containerBuilder.RegisterType<UndoRedoRegionViewModel>().As<IUndoRedoRegionViewModel>();
            containerBuilder.RegisterType<ServiceEntryPoint>().As<IServiceEntryPoint>();

            // AsImplementedInterfaces exposes only the interfaces, so the three help types below
            // can be resolved through those interfaces but not by their concrete class. Each stays
            // one shared instance across all its interfaces.
            containerBuilder.RegisterType<HelpPresenterHandler>()
                .AsImplementedInterfaces()
                .SingleInstance();

            containerBuilder.RegisterType<HelpProvider>()
                .AsImplementedInterfaces()
                .SingleInstance();

            containerBuilder.RegisterType<HelpUrlProvider>()
                .AsImplementedInterfaces()
                .SingleInstance();

            // Unlike the help types above, HelpContent is registered by concrete type, which is
            // how InitializeShell resolves it.
            containerBuilder.RegisterType<HelpContent>().SingleInstance();

            // These are two separate components. The concrete ServiceEventManager and the
            // IServiceEventManager built by the lambda each keep their own single instance, so
            // resolving by class and by interface gives two different objects.
            containerBuilder.RegisterType<ServiceEventManager>().SingleInstance();
            // Every constructor argument is resolved explicitly from the context c.
            // IServiceObjectRegistrationBuffering is not single, so this manager receives its own
            // buffering object.
            containerBuilder.Register(c =>
                    new ServiceEventManager(
                        c.Resolve<IServiceObjectRegistration>(),
                        c.Resolve<IObjectCacheFacade>(),
                        c.Resolve<IServiceConnector>(),
                        c.Resolve<IServiceEventClient>(),
                        c.Resolve<IDataModelHierarchy>(),
                        c.Resolve<IEventAggregator>(),
                        c.Resolve<IServiceObjectRegistrationBuffering>(),
                        c.Resolve<IViewSettingsRepository>()))
                .As<IServiceEventManager>()
                .SingleInstance();

            containerBuilder.RegisterType<ServiceObjectRegistrationBuffering>()
                .As<IServiceObjectRegistrationBuffering>();

            containerBuilder.RegisterType<SimpleProjectSettingsXmGenerator>()
                .As<IEntityXmlGenerator>().SingleInstance();

            containerBuilder.RegisterType<NewWindowManager>()
                .As<INewWindowManager>().SingleInstance();

            containerBuilder.RegisterType<ViewSettingsRepository>()
                .As<IViewSettingsRepository>().SingleInstance();

            // One ShellViewModel instance serves both as itself and as IShellService.
            containerBuilder.RegisterType<ShellViewModel>()
                .As<ShellViewModel>()
                .As<IShellService>().SingleInstance();

            // The two region views are singletons, so the views that InitializeShell adds to
            // regions are the same objects any other resolver gets. NavigationBar and the other
            // views in this block are created new each time.
            containerBuilder.RegisterType<View.TopRegion>().SingleInstance();
            containerBuilder.RegisterType<View.HeaderRegion>().SingleInstance();
            containerBuilder.RegisterType<HeaderRegionViewModel>().As<IHeaderRegionViewModel>();
            containerBuilder.RegisterType<TopRegionMenuViewModel>();
            containerBuilder.RegisterType<View.NavigationBar>();
            containerBuilder.RegisterType<NavigationBarViewModel>();
            containerBuilder.RegisterType<AboutBoxModel>();
            containerBuilder.RegisterType<View.UserInformation>();
            containerBuilder.RegisterType<TestControls>();
            containerBuilder.RegisterType<View.UndoRedoStackList>();

            containerBuilder.RegisterType<ViewInjector>().As<IViewInjector>();
            // The lambda reads Application.Current.MainWindow on every resolve. A Window resolved
            // after InitializeShell is the shell; one resolved earlier is whatever window was main
            // at that time.
            containerBuilder.Register(c => Application.Current.MainWindow).As<Window>();

            containerBuilder.RegisterType<InternalIoCRepository>().As<IInversionOfControlRepository>().SingleInstance();
            containerBuilder.RegisterType<ViewModelFactory>().SingleInstance().As<IViewModelFactory>();

            containerBuilder.RegisterType<UndoRedoButtonViewModel>().As<IUndoRedoButtonViewModel>();
            // Named<object> replaces the default typed service, so these controls can be reached
            // only through ResolveNamed<object> with the exact string, not by their type.
            containerBuilder.RegisterType<View.UndoRedoButtonControl>().Named<object>("UndoRedoButtonControl");
            containerBuilder.RegisterType<View.UndoHistoryControl>().Named<object>("UndoHistoryControl");
            containerBuilder.RegisterType<UndoRedoContext>().As<IUndoRedoContext>();

            containerBuilder.RegisterType<View.MessageServiceControl>().Named<object>("MessageServiceControl");
            containerBuilder.RegisterType<View.MessageServiceListView>();
            containerBuilder.RegisterType<MessageServiceViewModel>()
                .As<IMessageServiceViewModel>()
                .SingleInstance();

            RegisterModelInstances(containerBuilder);

            containerBuilder.RegisterType<BuildingTileModel>()
                .As<IBuildingTileModel>().SingleInstance();
            containerBuilder.RegisterType<DataPointTileModel>()
                .As<IDataPointTileModel>().SingleInstance();

            containerBuilder.RegisterType<UndoRedoViewModel>().As<IUndoRedoViewModel>();

            containerBuilder.RegisterType<SyncronizedModelCollection>()
                .As<ISynchronizedCollection<IServiceObject>>();
            containerBuilder.RegisterType<AssociationLinkCollectionSynchronizerFactory>()
                .As<IAssociationLinkCollectionSynchronizerFactory>();

            containerBuilder.RegisterType<FilteredCollectionFactory>()
                .As<IFilteredCollectionFactory>().SingleInstance();
            // Open generic registration: Autofac closes FilteredCollection<T> on demand, so a
            // request for IFilteredCollection<IDeviceModel> yields a new
            // FilteredCollection<IDeviceModel> on each resolve.
            containerBuilder.RegisterGeneric(typeof(FilteredCollection<>))
                .As(typeof(IFilteredCollection<>));

            // Registered as the open generic itself, so CollectionSynchronizer<T> is resolved by
            // its class type for any T.
            containerBuilder.RegisterGeneric(typeof(CollectionSynchronizer<>));
            containerBuilder.RegisterType<AssociationLinkCollectionSynchronizer>();

            containerBuilder.RegisterType<SynchronizedCollectionFactory>()
                .As<ISynchronizedCollectionFactory>().SingleInstance();
            containerBuilder.RegisterType<BidirectionalAssociationTransformator>()
                .As<IBidirectionalAssociationTransformator>().SingleInstance();
            containerBuilder.RegisterType<BidirectionalAssociationCollectionTransformator>()
                .As<IBidirectionalAssociationCollectionTransformator>();

            containerBuilder.RegisterGeneric(typeof(CollectionObserver<,>))
                .As(typeof(ICollectionObserver<,>));

            containerBuilder.RegisterGeneric(typeof(ViewModelCollection<,>))
                .As(typeof(IViewModelCollection<>));

            // Besides the open generic above, two closed observers are registered under the
            // non-generic ICollectionObserver. IEnumerable<ICollectionObserver> includes both in
            // this order; of the two, a plain Resolve returns the change log observer because it
            // is registered later.
            containerBuilder.RegisterType<CollectionObserver<IDeviceModel, IDeviceViewModel>>().As<ICollectionObserver>();
            containerBuilder.RegisterType<CollectionObserver<IChangeLogItemModel, IChangeLogItemViewModel>>().As<ICollectionObserver>();

            containerBuilder.RegisterGeneric(typeof(ViewModelCreator<,>))
                .As(typeof(IViewModelCreator<,>));

            containerBuilder.RegisterType<DeviceCollectionManager>()
                .As<IDeviceCollectionManager>().SingleInstance();
            containerBuilder.RegisterType<DeviceOfflineTimerHandler>()
                .As<IDeviceOfflineTimerHandler>();

            containerBuilder.RegisterType<AssociationModelCollectionSubSet>()
                .As<IAssociationModelCollectionSubSet>();
            containerBuilder.RegisterType<AssociationModel>()
                .As<IAssociationModel>();

            // One ServiceOperationManager instance sits behind both interfaces, so
            // IServiceOperationManager and IServiceOperationListener resolve to the same object.
            containerBuilder.RegisterType<ServiceOperationManager>()
                .As<IServiceOperationManager>()
                .As<IServiceOperationListener>()
                .SingleInstance();

            containerBuilder.RegisterType<SelectedTreeItemViewModelCollectionProvider>()
                .As<ISelectedTreeItemViewModelCollectionProvider>().SingleInstance();

            containerBuilder.RegisterType<GhostPreviewCollection>()
                .As<IGhostPreviewCollection>();


            containerBuilder.RegisterType<SynchronizedObservedPropertyCollectionFactory>()
                .As<ISynchronizedObservedPropertyCollectionFactory>();
            containerBuilder.RegisterGeneric(typeof(SynchronizedObservedPropertyCollection<>))
                .As(typeof(ISynchronizedObservedPropertyCollection<>));

            // The hierarchy is built by hand around a new empty dictionary. Because of
            // SingleInstance, that dictionary is created once and shared by every
            // IDataModelHierarchy consumer, including the ServiceEventManager and ObjectCache
            // lambdas.
            containerBuilder.Register(
                c =>
                new DataModelHierarchy(new Dictionary<IIdObject, IDictionary<QualifiedName, Uri>>()))
                .As<IDataModelHierarchy>().SingleInstance();

            containerBuilder.RegisterType<ClipboardAbstraction>().As<IClipboard>().SingleInstance();

            containerBuilder.RegisterType<ZoomListBoxRegionAdapter>();

            containerBuilder.RegisterType<CoreCommissioningPlugIn>()
                .As<ICommissioningPlugIn>();

            containerBuilder.RegisterType<DialogService>()
                .As<IDialogService>().SingleInstance();
            containerBuilder.RegisterType<MessageDialogViewModel>();
            // Named so it does not clash with the unnamed Window registration that returns the
            // main window. Each ResolveNamed<Window>("MessageDialogWindow") creates a new dialog
            // window.
            containerBuilder.RegisterType<MessageDialogWindow>().Named<Window>("MessageDialogWindow");
            containerBuilder.RegisterType<DialogConfirmation>();
            // Closed generic types are registered one by one, and each resolve gives a new request
            // object.
            containerBuilder.RegisterType<InteractionRequest<Confirmation>>();
            containerBuilder.RegisterType<InteractionRequest<DialogConfirmation>>();

            containerBuilder.RegisterType<DotNet45Zip>()
                .As<IZipFile>();
        }

        /// <summary>
        /// Registers the model layer: dynamic models, device and project operations, file dialogs,
        /// service connection, association repositories, the object cache, and entity and change
        /// log parsers.
        /// </summary>
        private static void RegisterModelInstances(ContainerBuilder containerBuilder)
        {
            containerBuilder.RegisterType<DynamicModel>()
                .As<IDynamicModel>();
            containerBuilder.RegisterType<ConcreteModelAvailability>()
                .As<IConcreteModelAvailability>()
                .SingleInstance();
            containerBuilder.RegisterType<GroupOperations>().As<IGroupOperations>();
            containerBuilder.RegisterType<DeviceCreateOperation>()
                .As<IDeviceCreateOperation>();
            containerBuilder.RegisterType<CurrentSelectedServiceProvider>()
                .As<ICurrentSelectedServiceProvider>();

            containerBuilder.RegisterType<DeviceXmlSerializer>().As<IDeviceSerializer>();

            // WithMetadata attaches a ParserMetaData value whose Model is IDeviceModel. Consumers
            // that take Autofac's Meta wrappers with ParserMetaData can filter on it; a plain
            // resolve ignores it.
            containerBuilder.RegisterType<DevicePairOperation>()
                .As<IDevicePairOperation>()
                .WithMetadata<ParserMetaData>(m => m.For(s => s.Model, typeof(IDeviceModel)));

            containerBuilder.RegisterType<DeviceCreateAndPairOperation>().As<IDeviceCreateAndPairOperation>();
            containerBuilder.RegisterType<DeviceDeleteOperation>()
                .As<IDeviceDeleteOperation>();

            // IServiceConnector is registered again further down through a lambda. The later
            // registration is the default for a plain Resolve, and both appear in
            // IEnumerable<IServiceConnector>.
            containerBuilder.RegisterType<ServiceConnector>()
                .As<IServiceConnector>();

            containerBuilder.RegisterType<OpenFileDialogWrapper>()
                .As<IOpenFileDialog>();

            containerBuilder.RegisterType<SaveFileDialogWrapper>()
                .As<ISaveFileDialog>();


            containerBuilder.RegisterType<SaveOperation>()
                .As<ISaveOperation>().SingleInstance();

            containerBuilder.RegisterType<AssociationOperations>()
                .As<IAssociationOperations>();

            containerBuilder.RegisterType<DataModelChildrenCollectionAnalyser>()
                .As<IDataModelChildrenCollectionAnalyser>().SingleInstance();
            containerBuilder.RegisterType<ChildrenDepthAnalyser>()
                .As<IChildrenDepthAnalyser>().SingleInstance();
            containerBuilder.RegisterType<MoveValidator>()
                .As<IMoveValidator>().SingleInstance();

            containerBuilder.RegisterType<DynamicModelFactory>()
                .As<IDynamicModelFactory>().SingleInstance();
            containerBuilder.RegisterType<EntityHandler>()
                .As<IEntityHandler>().SingleInstance();
            containerBuilder.RegisterType<UriLogicalAnalyser>()
                .As<IUriLogicalAnalyser>().SingleInstance();
            containerBuilder.RegisterType<ServiceObjectRegistration>()
                .As<IServiceObjectRegistration>().SingleInstance();

            containerBuilder.RegisterType<AssociationLinkCollectionFactory>()
                .As<IAssociationLinkCollectionFactory>().SingleInstance();
            containerBuilder.RegisterType<AssociationLinkParser>()
                .As<IAssociationLinkParser>();
            containerBuilder.RegisterType<AssociationLinkCreator>()
                .As<IAssociationLinkCreator>();

            containerBuilder.RegisterType<ServiceEventManagerCreator>()
                .SingleInstance();
            containerBuilder.RegisterType<ServiceEventClient>()
                .As<IServiceEventClient>().SingleInstance();
            containerBuilder.RegisterType<WebClient>()
                .As<IWebClient>();
            containerBuilder.RegisterType<IpConfiguration>()
                .As<IIpConfiguration>();

            containerBuilder.RegisterType<ServiceChangeAddAssociationEventCreator>();
            containerBuilder.RegisterType<Selsatia.Sollemex.ConfigurationServiceClient.ServiceEventHandling.ServiceChangeDeleteAssociationEvent.ServiceChangeDeleteAssociationEventCreator>();
            containerBuilder.RegisterType<ServiceChangeEventFactory>()
                .As<IServiceChangeEventFactory>().SingleInstance();

            containerBuilder.RegisterType<ModelToAssociationCollectionMapper>().SingleInstance()
                .As<IModelToAssociationCollectionMapper>();

            // SingleInstance applies per registration, so each repository is one object returned
            // both under the plain interface and under its name. For a plain
            // Resolve<IAssociationCollectionRepository>, the FullLoadedCollectionRepository
            // registered second is the default.
            containerBuilder.RegisterType<AssociationCollectionRepository>().SingleInstance()
                .As<IAssociationCollectionRepository>()
                .Named<IAssociationCollectionRepository>("OldAssociationCollectionRepository");

            containerBuilder.RegisterType<FullLoadedCollectionRepository>().SingleInstance()
                .As<IAssociationCollectionRepository>()
                .Named<IAssociationCollectionRepository>("FullLoadedCollectionRepository");

            // The switch receives both repositories by name, so it wraps the same singletons
            // registered above. It also gets a new empty list of strings, which is created only
            // once because the switch itself is single.
            containerBuilder.Register(c => new AssociationCollectionRepositorySwitch(
                    c.ResolveNamed<IAssociationCollectionRepository>("OldAssociationCollectionRepository"),
                    c.ResolveNamed<IAssociationCollectionRepository>("FullLoadedCollectionRepository"), 
                    new List<string>()))
                .SingleInstance()
                .As<IAssociationCollectionRepositoryFacade>();

            containerBuilder.RegisterType<AssociationCollectionFactory>()
                .As<IAssociationCollectionFactory>().SingleInstance();

            // The constructor is called by hand, which defers two dependencies. The Lazy creates
            // the single IDynamicModelRepository only on first Value access. The Func, an Autofac
            // implicit factory, gives a new IServiceObjectRegistrationBuffering on each call,
            // since that type is not single.
            containerBuilder.Register(c => new ObjectCache(
                c.Resolve<IAssociationCollectionRepositoryFacade>(),
                c.Resolve<IModelToAssociationCollectionMapper>(),
                c.Resolve<IServiceConnector>(),
                c.Resolve<IServiceObjectRegistration>(),
                c.Resolve<IServiceChangeEventFactory>(),
                c.Resolve<IDynamicModelCollectionRepository>(),
                new Lazy<IDynamicModelRepository>(c.Resolve<Func<IDynamicModelRepository>>()),
                c.Resolve<IEntityHandler>(),
                c.Resolve<IEventAggregator>(),
                c.Resolve<IDataModelHierarchy>(),
                c.Resolve<Func<IServiceObjectRegistrationBuffering>>()
                ))
                .As<IObjectCacheFacade>().As<IObjectCache>().SingleInstance();

            containerBuilder.RegisterType<ProjectPartChildren>().As<IProjectPartChildren>().SingleInstance();

            containerBuilder.RegisterType<ManualResetEventWrapper>()
                .As<IManualResetEvent>();
            containerBuilder.RegisterType<Credentials>()
                .As<System.Net.ICredentials>();

            // FileParser and, further down, ChangeLogItemParser are both IEntityParser. Their
            // ParserMetaData Category, File versus Root, is what lets a metadata-aware consumer
            // tell them apart; FileParser additionally carries FileModel as its Model.
            containerBuilder.RegisterType<FileParser>()
                .As<IEntityParser>()
                .WithMetadata<ParserMetaData>(m => m.For(s => s.Category, EntityType.File))
                .WithMetadata<ParserMetaData>(m => m.For(s => s.Model, typeof(FileModel)));

            // No lifetime is set, so each resolve builds a connector from the ServiceUri of the
            // resolved SettingsViewModel at that moment, and a connector created after that value
            // changes uses the new address. RelativeOrAbsolute accepts either kind of URI string.
            containerBuilder.Register(c => new ServiceConnector(
                new Uri(c.Resolve<SettingsViewModel>().ServiceUri, UriKind.RelativeOrAbsolute),
                c.Resolve<System.Net.ICredentials>()))
                .As<IServiceConnector>();
            // The nested token type is registered without a lifetime, so each
            // IRequestCancellationToken request gets a fresh token.
            containerBuilder.RegisterType<ServiceConnector.RequestCancellationToken>()
                .As<IRequestCancellationToken>();

            containerBuilder.RegisterType<UndoRedoOperation>().SingleInstance().As<IUndoRedoOperation>();
            containerBuilder.RegisterType<ProjectOperations>().As<IProjectOperations>();
            containerBuilder.RegisterType<InternalModelIoCRepository>().As<IInternalModelIoCRepository>().SingleInstance();

            containerBuilder.RegisterType<DiscoveryService>().As<IDiscoveryService>().SingleInstance();
            containerBuilder.RegisterType<DynamicModelCollectionRepository>().As<IDynamicModelCollectionRepository>().SingleInstance();
            containerBuilder.RegisterType<DiscoveredServiceModel>().As<IDiscoveredServiceModel>();
            containerBuilder.RegisterType<TemplateFileFetcher>().As<ITemplateFetcher>().SingleInstance();
            containerBuilder.RegisterType<DynamicTemplateFactory>().As<IDynamicTemplateFactory>().SingleInstance();
            containerBuilder.RegisterType<DynamicModelRepository>().As<IDynamicModelRepository>().SingleInstance();
            containerBuilder.RegisterType<AssociationLink>().As<IAssociationLink>();
            containerBuilder.RegisterType<DataModel>().As<IDataModel>();
            containerBuilder.RegisterType<ChangeLogItemModel>().As<IChangeLogItemModel>();

            // All seven change log item parsers share the IChangeLogItemParser service.
            // IEnumerable<IChangeLogItemParser> lists each of them in this order, while a plain
            // Resolve gets KeyedChangeLogItemParser as the last one registered.
            containerBuilder.RegisterType<UndoRedoChangeLogItemParser>().As<IChangeLogItemParser>();
            containerBuilder.RegisterType<AssociationChangeLogItemParser>().As<IChangeLogItemParser>();
            containerBuilder.RegisterType<EntityChangeLogItemParser>().As<IChangeLogItemParser>();
            containerBuilder.RegisterType<EntityCopyChangeLogItemParser>().As<IChangeLogItemParser>();
            containerBuilder.RegisterType<MoveChangeLogItemParser>().As<IChangeLogItemParser>();
            containerBuilder.RegisterType<ImportKnxGroupAddressChangeLogItemParser>().As<IChangeLogItemParser>();
            containerBuilder.RegisterType<KeyedChangeLogItemParser>().As<IChangeLogItemParser>();
            containerBuilder.RegisterType<ChangeLogItemParser>().As<IEntityParser>()
                .WithMetadata<ParserMetaData>(m => m.For(p => p.Category, EntityType.Root));

            containerBuilder.RegisterType<SerializableExportTemplate>().As<ISerializableExportTemplate>();
        }
    }
}

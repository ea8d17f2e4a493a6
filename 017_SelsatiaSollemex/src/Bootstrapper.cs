/*
 * Wires the WPF application together with Autofac and Prism by filling the container, listing the
 * modules, mapping regions and bringing up the main window. The bootstrapper base calls these
 * overrides in its own order. ConfigureContainer registers the shell, the local services and then
 * the per-module registries. ConfigureModuleCatalog tells Prism which modules exist and which
 * depend on which. InitializeShell shows the window, starts device discovery, registers the top
 * views with their regions and opens the start screen. HandleStartUp can only be called once the
 * container exists, since it resolves from it.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Resources;
using System.Windows;
using Autofac;
using Autofac.Builder;
using global::Sollemex.GdsChannels;
using global::Sollemex.LogicModule.Editor;
using global::Sollemex.VisuModule.Editor;
using Selsatia.Sollemex.Modules.KnxDevices;
using Selsatia.Sollemex.Modules.KNXDataPoint;
using Selsatia.Sollemex.ConfigurationServiceClient;
using Selsatia.Sollemex.ConfigurationServiceClient.Associations;
using Selsatia.Sollemex.ConfigurationServiceClient.Cache;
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
using Selsatia.Sollemex.Core;
using Selsatia.Sollemex.Core.Ui;
using Selsatia.Sollemex.Core.ChangeLog.Models;
using Selsatia.Sollemex.Core.Commissioning;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Device.ViewModel;
using Selsatia.Sollemex.Core.Contracts.Dialogs;
using Selsatia.Sollemex.Core.Contracts.ChangeLog;
using Selsatia.Sollemex.Core.Contracts.ChangeLog.Model;
using Selsatia.Sollemex.Core.Contracts.Projects.Operations;
using Selsatia.Sollemex.Core.Contracts.UndoRedo;
using Selsatia.Sollemex.Core.Contracts.WorkInProgress;
using Selsatia.Sollemex.Core.Device;
using Selsatia.Sollemex.Core.Discovery;
using Selsatia.Sollemex.Core.Interfaces;
using Selsatia.Sollemex.Core.Interfaces.ChangeLog;
using Selsatia.Sollemex.Core.Common;
using Selsatia.Sollemex.Core.Interfaces.Logging;
using Selsatia.Sollemex.Core.Interfaces.Model;
using Selsatia.Sollemex.Core.Interfaces.Model.DataModel;
using Selsatia.Sollemex.Core.Interfaces.Modules.UpnpDiscoveryModule;
using Selsatia.Sollemex.Core.Interfaces.Navigation;
using Selsatia.Sollemex.Core.Interfaces.Operations;
using Selsatia.Sollemex.Core.Interfaces.Security;
using Selsatia.Sollemex.Core.Interfaces.Ui;
using Selsatia.Sollemex.Core.Interfaces.ViewModels;
using Selsatia.Sollemex.Core.Interfaces.ViewModels.Help;
using Selsatia.Sollemex.Core.Logging;
using Selsatia.Sollemex.Core.Model;
using Selsatia.Sollemex.Core.Operations;
using Selsatia.Sollemex.Core.Project.Operations;
using Selsatia.Sollemex.Core.Project.StartUp;
using Selsatia.Sollemex.Core.Security;
using Selsatia.Sollemex.Core.UndoRedo;
using Selsatia.Sollemex.Core.Ui.Common;
using Selsatia.Sollemex.Core.Ui.UndoRedo;
using Selsatia.Sollemex.Core.Ui.ViewModel;
using Selsatia.Sollemex.Core.Ui.ViewModel.Device;
using Selsatia.Sollemex.Core.Ui.ViewModel.IconDropDown;
using Selsatia.Sollemex.Core.Ui.Dialogs;
using Selsatia.Sollemex.Core.Ui.Interfaces;
using Selsatia.Sollemex.Core.Ui.Interfaces.ViewModel;
using Selsatia.Sollemex.Core.WorkInProgress;
using Selsatia.Sollemex.CustomControls;
using Selsatia.Sollemex.HelpSystem;
using Selsatia.Sollemex.Interactivity;
using Selsatia.Sollemex.Interactivity.DialogHelper;
using Selsatia.Sollemex.Interactivity.Help;
using Selsatia.Sollemex.Modules.AlarmSystem;
using Selsatia.Sollemex.Modules.Commissioning;
using Selsatia.Sollemex.Modules.Commissioning.Contracts;
using Selsatia.Sollemex.Modules.SelsatiaDevice;
using Selsatia.Sollemex.Modules.UpnpDiscovery;
using Selsatia.Sollemex.Modules.Devices;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.FileDialog;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.Core;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Universal.Interfaces.Logging;
using Selsatia.Sollemex.Universal.Interfaces.Ui;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Types;
using Selsatia.Sollemex.ViewModel;
using Selsatia.Sollemex.Universal.Interfaces.DataPoints;
using Selsatia.Sollemex.Core.DataPoints.Models;
using Selsatia.Sollemex.Core.Interfaces.DataPoints;
using Selsatia.Sollemex.Core.Ui.Interfaces.KnxProductcatalog;
using Prism.AutofacExtension;
using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.Interactivity;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;

#endregion

namespace Selsatia.Sollemex
{
	#region Using Directives

	#endregion

	/// <summary>
	///     bootstrap by Autofac
	/// </summary>

	public class Bootstrapper : AutofacBootstrapper
	{
		#region Fields

		/// <summary>
		///     Captures whether the application is already running
		/// </summary>
		private System.Threading.Mutex mutexObvobexIsRunning;

		#endregion

		public void HandleStartUp()
		{
			// Resolves the single shared IStartUpArgsHandler registered in LoadAllOtherTypes and
			// runs it, so this must be called after the container has been created, otherwise
			// Container is not yet available.
			Container.Resolve<IStartUpArgsHandler>().Execute();
		}

		/// <summary>
		///     Configure resgistration Type.
		/// </summary>
		/// <param name="builder">
		///     ContainerBuilder for application
		/// </param>
		protected override void ConfigureContainer(ContainerBuilder builder)
		{
			// The base registrations go in first; because Autofac resolves the last registration
			// for a service by default, anything registered below for the same service takes
			// precedence over the base one.
			base.ConfigureContainer(builder);

			// Shell is registered only as itself with the default lifetime, so each resolve builds
			// a new window; CreateShell resolves it once and InitializeShell uses that instance.
			builder.RegisterType<Shell>();

			// Runs before LoadAllOtherTypes, and the factory registered for IServiceConnector in
			// RegisterModelInstances depends on the ISettingsModel registered here.
			LoadContextDependenTypes(builder);

			LoadAllOtherTypes(builder);

			// The module registries are added after every local registration, so a registry that
			// registers a service already registered here replaces the local default when the
			// service is resolved singly.
			builder.RegisterModule(new UpnpDiscoveryModuleRegistry());
			builder.RegisterModule(new GdsChannelRegistry());
			builder.RegisterModule(new LogicEditorModuleRegistry());
			builder.RegisterModule(new KnxDevicesModuleRegistry());
			builder.RegisterModule(new SelsatiaDeviceModuleRegistry());
			builder.RegisterModule(new CommissioningModuleRegistry());
			builder.RegisterModule(new KnxDataPointModuleRegistry());
			builder.RegisterModule(new CoreModuleRegistry());
			builder.RegisterModule(new CoreUiModuleRegistry());
			builder.RegisterModule(new VisuEditorModuleRegistry());
			builder.RegisterModule(new AlarmSystemModuleRegistry());
		}

		protected override void ConfigureModuleCatalog()
		{
			// Keeps whatever the base catalog already holds and then adds the modules below, each
			// keyed by its type's simple Name.
			base.ConfigureModuleCatalog();

			//define devive modules, we don't have an service to deliver all modules with a key, so we do it, non best practice
			var knxDeviceModule = typeof(KnxDevicesModule);
			var knxDataPointModule = typeof (KnxDataPointModule);
			var coreModule = typeof(CoreModule);
			var coreUiModule = typeof(CoreUiModule);

			// KnxDevicesModule names KnxDataPointModule as a dependency, so Prism initializes the
			// data point module first; every dependency name must match a module name added to
			// this catalog.
			ModuleCatalog.AddModule(new ModuleInfo(knxDeviceModule.Name,
												   knxDeviceModule.AssemblyQualifiedName,
												   knxDataPointModule.Name));
			ModuleCatalog.AddModule(new ModuleInfo(knxDataPointModule.Name, knxDataPointModule.AssemblyQualifiedName));
			ModuleCatalog.AddModule(new ModuleInfo(coreModule.Name, coreModule.AssemblyQualifiedName));
			ModuleCatalog.AddModule(new ModuleInfo(coreUiModule.Name, coreUiModule.AssemblyQualifiedName));

			// SelsatiaDeviceModule depends on KnxDevicesModule, which in turn depends on
			// KnxDataPointModule, giving the initialization chain KnxDataPoint, then KnxDevices,
			// then SelsatiaDevice.
			ModuleCatalog.AddModule(new ModuleInfo(typeof(SelsatiaDeviceModule).Name,
											  typeof(SelsatiaDeviceModule).AssemblyQualifiedName,
											  knxDeviceModule.Name));
			// LogicEditorModule also waits for KnxDevicesModule, and through it for
			// KnxDataPointModule.
			ModuleCatalog.AddModule(new ModuleInfo(typeof(LogicEditorModule).Name,
											  typeof(LogicEditorModule).AssemblyQualifiedName,
											  knxDeviceModule.Name));
			// GdsChannel, VisuEditor, Commissioning and AlarmSystem declare no dependencies here,
			// so the catalog puts no ordering rule on them relative to the others.
			ModuleCatalog.AddModule(new ModuleInfo(typeof(GdsChannelModule).Name,
											  typeof(GdsChannelModule).AssemblyQualifiedName));
			ModuleCatalog.AddModule(new ModuleInfo(typeof(VisuEditorModule).Name,
											  typeof(VisuEditorModule).AssemblyQualifiedName));
			ModuleCatalog.AddModule(new ModuleInfo(typeof(CommissioningModule).Name,
			                                  typeof(CommissioningModule).AssemblyQualifiedName));
			ModuleCatalog.AddModule(new ModuleInfo(typeof(AlarmSystemModule).Name,
											  typeof(AlarmSystemModule).AssemblyQualifiedName));
		}

		protected override Microsoft.Practices.Prism.Regions.RegionAdapterMappings ConfigureRegionAdapterMappings()
		{
			// Extends the default adapter mappings instead of replacing them, so the standard
			// Prism control adapters keep working.
			var regionAdapterMappings = base.ConfigureRegionAdapterMappings();
			// Any region declared on a SelsatiaZoomListBox is handled by this adapter. It is
			// resolved from the container, so it depends on the ZoomListBoxRegionAdapter
			// registration in LoadAllOtherTypes.
			regionAdapterMappings.RegisterMapping(typeof(SelsatiaZoomListBox), Container.Resolve<ZoomListBoxRegionAdapter>());
			return regionAdapterMappings;
		}

		protected override IContainer CreateContainer()
		{
			// Starts from the container the base class builds, then adds one more registration to
			// it.
			var container = base.CreateContainer();

			var containerBuilder = new ContainerBuilder();
			// Registers the built container as a named IContainer "root", so a component can
			// obtain the root container with ResolveNamed instead of a plain type lookup.
			containerBuilder.RegisterInstance(container).Named<IContainer>("root");
			// Update adds the new registration to the container that already exists; no new
			// container is built, and the same instance is returned.
			containerBuilder.Update(container);

			return container;
		}

		protected override ILoggerFacade CreateLogger()
		{
			// Supplies the logger Prism uses for its own bootstrapping and module messages.
			return new LoggerFacade();
		}

		/// <summary>
		///     Creates the shell.
		/// </summary>
		/// <returns>
		///     instance of shell
		/// </returns>
		protected override DependencyObject CreateShell()
		{
			// Resolves the shell through Autofac so its constructor dependencies are injected.
			return Container.Resolve<Shell>();
		}

		/// <summary>
		///     Runs any initializations required to be shown as soon as obvobex starts
		/// </summary>
		protected override void InitializeShell()
		{
			// The base step runs before the window is assigned and shown.
			base.InitializeShell();
			// The cast matches because CreateShell resolves Shell. Assigning MainWindow before
			// anything resolves Window matters, because the Window registration in
			// LoadAllOtherTypes reads Application.Current.MainWindow each time it is resolved.
			Application.Current.MainWindow = (Sollemex.Shell) Shell;
			Application.Current.MainWindow.Show();

			//Has to be created f.e. for the help content and also for get first initialize the help.
			Container.Resolve<HelpContent>();

			// Resolved only for what its construction does; the returned instance is discarded
			// here.
			Container.Resolve<IDiscoveredDeviceCollectionObserver>();

			// Publishes the resolved manager through the static Instance property, which must be
			// set before Start is called on it on the next line.
			DeviceDiscoveryManager.Instance = Container.Resolve<IDeviceDiscoveryManager>();

			//Start immediately with the unattended scan for devices
			DeviceDiscoveryManager.Instance.Start();

			//Indicate that the application is now running
			mutexObvobexIsRunning = new System.Threading.Mutex(true, @"F1A6DA9B-BF87-4CBE-B7BB-8F52609F083F");

			//Add the new Regions here!As long there TopRegion where registered in static
			var regionManager = Container.Resolve<IRegionManager>();
			// Prism view discovery creates the registered view type when the named region appears.
			// Region names are matched by exact string, so each name here must stay identical to
			// the one the shell declares.
			regionManager.RegisterViewWithRegion("TopRegion", typeof(View.TopRegion));
			// The region name is matched literally, as written, to the region the shell defines.
			regionManager.RegisterViewWithRegion("TopRigth", typeof(View.NavigationBar));
			regionManager.RegisterViewWithRegion("HeaderRegion", typeof(View.HeaderRegion));

			// Opens the start screen only after the window is shown, discovery is running and the
			// top views are bound to their regions. ViewController is a single instance, so this
			// is the same controller used for later navigation.
			Container.Resolve<IViewController>().ShowStartScreen();
		}

		/// <summary>
		///     Load the types that have dependencies on the Device.
		/// </summary>
		/// <param name="containerBuilder">
		///     The container Builder.
		/// </param>
		protected virtual void LoadContextDependenTypes(ContainerBuilder containerBuilder)
		{
			// A single ViewController and SettingsModel are shared across the application. Every
			// consumer sees the same settings object, including the ServiceUri read when an
			// IServiceConnector is built.
			containerBuilder.RegisterType<ViewController>().As<IViewController>().SingleInstance();
			containerBuilder.RegisterType<SettingsModel>().As<ISettingsModel>().SingleInstance();
			// No lifetime is given, so Autofac builds a new worker for each resolve.
			containerBuilder.RegisterType<AsynchronousWorker>().As<IAsynchronousWorker>();
			containerBuilder.RegisterType<XmlInterpreter>().As<IXmlInterpreter>();
			// Registered only as its own type, so it is reached by requesting
			// XmlInterpreterFallbackDecorator directly and not through IXmlInterpreter.
			containerBuilder.RegisterType<XmlInterpreterFallbackDecorator>();
			containerBuilder.RegisterType<WorkInProgressService>().As<IWorkInProgressService>();
			containerBuilder.RegisterType<ApplicationCommandService>().As<IApplicationCommandService>().SingleInstance();
		}

		private static void LoadAllOtherTypes(ContainerBuilder containerBuilder)
		{
			// These startup registrations come first. The args provider and args handler are
			// single instances, so HandleStartUp works with the same handler that other components
			// receive.
			containerBuilder.RegisterType<ObvobexLogger>().As<IObvobexLogger>();
			containerBuilder.RegisterType<ObvobexStartUpProject>().As<IObvobexStartUpProject>();
			containerBuilder.RegisterType<StartUpArgsProvider>().As<IStartUpArgsProvider>().SingleInstance();
			containerBuilder.RegisterType<StartUpArgsHandler>().As<IStartUpArgsHandler>().SingleInstance();
			containerBuilder.RegisterType<RegionResetter>().As<IRegionResetter>().SingleInstance();
			// The lambda runs on every resolve, so each consumer of the dictionary interface gets
			// its own empty map and no entries are shared.
			containerBuilder.Register(c => new Dictionary<string, IAssociationModelCollection>()).As<IDictionary<string, IAssociationModelCollection>>();
			containerBuilder.RegisterType<PropertyObserverFactory>().As<IPropertyObserverFactory>().SingleInstance();
			containerBuilder.RegisterType<WeakCollectionChangeEventManagerProvider>().As<IWeakCollectionChangeEventManagerProvider>().SingleInstance();
			containerBuilder.RegisterType<WeakPropertyChangedEventManagerProvider>().As<IWeakPropertyChangedEventManagerProvider>().SingleInstance();
			containerBuilder.RegisterType<ChangeLogModelCollectionProvider>().As<IChangeLogModelCollectionProvider>().SingleInstance();
            containerBuilder.RegisterType<CollectionViewProvider>().As<ICollectionViewProvider>();
			containerBuilder.RegisterType<UndoRedoListViewModel>().As<IUndoRedoListViewModel>();
			containerBuilder.RegisterType<UndoRedoRegionViewModel>().As<IUndoRedoRegionViewModel>();
			containerBuilder.RegisterType<ServiceEntryPointModel>().As<IServiceEntryPoint>();

			// AsImplementedInterfaces exposes the single help presenter under every interface it
			// implements, and all those services share one object.
			containerBuilder.RegisterType<HelpPresenterHandler>().AsImplementedInterfaces().SingleInstance();
			containerBuilder.RegisterType<HelpProvider>().AsImplementedInterfaces().SingleInstance();
			containerBuilder.RegisterType<HelpUrlProvider>().AsImplementedInterfaces().SingleInstance();
			
			// HelpContent is a single instance, which is why resolving it once in InitializeShell
			// is enough to keep that prepared help content for the rest of the run.
			containerBuilder.RegisterType<HelpContent>().SingleInstance();
			
			//Event Service
			containerBuilder.RegisterType<ServiceEventManager>().SingleInstance();
			// The lambda creates its own instance, so resolving ServiceEventManager by type and
			// resolving IServiceEventManager give two different singletons.
			containerBuilder.Register(serviceEventManager => new ServiceEventManager()).As<IServiceEventManager>().SingleInstance();
			containerBuilder.RegisterType<ServiceObjectRegistrationBuffering>().As<IServiceObjectRegistrationBuffering>();

			containerBuilder.RegisterType<NewWindowManager>().As<INewWindowManager>().SingleInstance();
			containerBuilder.RegisterType<ViewSettingsRepository>().As<IViewSettingsRepository>().SingleInstance();
			// The class is exposed only as IShellService and is shared as one instance.
			containerBuilder.RegisterType<ViewModel.CommonFunctionsActivationStatus>().As<IShellService>().SingleInstance();
			containerBuilder.RegisterType<ShellViewModel>().As<ShellViewModel>().SingleInstance();
			containerBuilder.RegisterType<View.TopRegion>().SingleInstance();
			containerBuilder.RegisterType<View.HeaderRegion>().SingleInstance();
			containerBuilder.RegisterType<HeaderRegionViewModel>().As<IHeaderRegionViewModel>();
			containerBuilder.RegisterType<TopRegionMenuViewModel>();
			// NavigationBar is registered with the default lifetime, so each time the region
			// creates it a new view is built.
			containerBuilder.RegisterType<Sollemex.View.NavigationBar>();
            containerBuilder.RegisterType<NavigationBarViewModel>();
			containerBuilder.RegisterType<AboutBoxModel>().As<IAboutBoxModel>();
			containerBuilder.RegisterType<Sollemex.View.UserInformation>();
			containerBuilder.RegisterType<Core.Ui.Common.TestControls>();
			containerBuilder.RegisterType<View.UndoRedoStackList>();
			containerBuilder.RegisterType<ViewInjector>().As<IViewInjector>();
			// Evaluated on each resolve, so it returns whatever Application.Current.MainWindow is
			// at that moment; resolving it before InitializeShell assigns the shell yields an
			// earlier window or null.
			containerBuilder.Register(c => System.Windows.Application.Current.MainWindow).As<Window>();
			containerBuilder.RegisterType<InternalIoCRepository>().As<IInversionOfControlRepository>().SingleInstance();
			containerBuilder.RegisterType<UndoRedoButtonViewModel>().As<IUndoRedoButtonViewModel>().SingleInstance();

			// These controls are registered only under a name with the service type object, so
			// they can be obtained only with ResolveNamed using the exact name string.
			containerBuilder.RegisterType<View.UndoRedoButtonControl>().Named<object>("UndoRedoButtonControl");
			containerBuilder.RegisterType<View.UndoHistoryControl>().Named<object>("UndoHistoryControl");
			containerBuilder.RegisterType<View.CommissioningButton>().Named<object>("CommissioningButton");
			containerBuilder.RegisterType<View.MessageServiceControl>().Named<object>("MessageServiceControl");
			containerBuilder.RegisterType<View.MessageServiceListView>();
			containerBuilder.RegisterType<MessageServiceViewModel>().As<IMessageServiceViewModel>().SingleInstance();

			// Model, parser and service-client registrations are kept in a separate method but go
			// into the same builder at this point.
			RegisterModelInstances(containerBuilder);

			containerBuilder.RegisterType<DataPointTileModel>().As<IDataPointTileModel>();
			containerBuilder.RegisterType<UndoRedoViewModel>().As<IUndoRedoViewModel>();
			containerBuilder.RegisterType<SyncronizedModelCollection>().As<ISynchronizedCollection<IServiceObject>>();
			containerBuilder.RegisterType<FilteredCollectionFactory>().As<IFilteredCollectionFactory>().SingleInstance();
			// Open generic registration: Autofac closes FilteredCollection for whatever type
			// argument is requested through IFilteredCollection.
			containerBuilder.RegisterGeneric(typeof(FilteredCollection<>)).As(typeof(IFilteredCollection<>));
			containerBuilder.RegisterGeneric(typeof(CollectionSynchronizer<>));
			containerBuilder.RegisterGeneric(typeof(CollectionObserver<,>)).As(typeof(ICollectionObserver<,>));
			containerBuilder.RegisterGeneric(typeof(ViewModelCollection<,>)).As(typeof(IViewModelCollection<>));
			// Two closed observers are registered for the same service. Resolving IEnumerable of
			// ICollectionObserver yields both, while a single resolve returns the later change-log
			// observer.
			containerBuilder.RegisterType<CollectionObserver<IDeviceModel, IDeviceViewModel>>().As<ICollectionObserver>();
			containerBuilder.RegisterType<CollectionObserver<IChangeLogItemModel, IChangeLogItemViewModel>>().As<ICollectionObserver>();
			containerBuilder.RegisterGeneric(typeof(ViewModelCreator<,>)).As(typeof(IViewModelCreator<,>));
			containerBuilder.RegisterType<SelectedTreeItemViewModelCollectionProvider>().As<ISelectedTreeItemViewModelCollectionProvider>().SingleInstance();
			containerBuilder.RegisterType<GhostPreviewCollection>().As<IGhostPreviewCollection>();
			containerBuilder.RegisterType<SynchronizedObservedPropertyCollectionFactory>().As<ISynchronizedObservedPropertyCollectionFactory>();
			containerBuilder.RegisterGeneric(typeof(SynchronizedObservedPropertyCollection<>)).As(typeof(ISynchronizedObservedPropertyCollection<>));
			// Built once, with a fresh empty dictionary that becomes the hierarchy's starting
			// state for the whole application.
			containerBuilder.Register(c => new DataModelHierarchy(new Dictionary<IIdObject, IDictionary<QualifiedName, Uri>>()))
							.As<IDataModelHierarchy>()
							.SingleInstance();
			containerBuilder.RegisterType<ClipboardAbstraction>().As<IClipboard>().SingleInstance();

			//For zoom list box
			containerBuilder.RegisterType<ZoomListBoxRegionAdapter>();

			// Exposes the core commissioning support as one ICommissioningPlugIn; other plug-ins
			// may add more implementations.
			containerBuilder.RegisterType<CoreCommissioningPlugIn>().As<ICommissioningPlugIn>();

			//////::IMPORTANT:://///////////////
			//Dialog handling.
			//Registration of the dialog interfaces
			containerBuilder.RegisterType<DialogService>().As<IDialogService>().SingleInstance();
			// Registered as its own type with the default lifetime, so each dialog gets a fresh
			// view model.
			containerBuilder.RegisterType<MessageDialogViewModel>();
			containerBuilder.RegisterType<MessageDialogWindow>().Named<Window>("MessageDialogWindow");
			containerBuilder.RegisterType<DialogConfirmation>();
			containerBuilder.RegisterType<InteractionRequest<Confirmation>>();
			containerBuilder.RegisterType<InteractionRequest<DialogConfirmation>>();

			//Registration for the WPF custom dialogboxes.
			//It is important to register every new view here that uses a new IInteractionRequestService interface
			containerBuilder.RegisterType<UserNameDialogViewModel>();
			// Each view model and its named window are registered as a pair. The window names are
			// string keys that the lookups must repeat exactly.
			containerBuilder.RegisterType<PasswordEnterDialogViewModel>().As<IPasswordEnterDialogViewModel>();
			containerBuilder.RegisterType<Selsatia.Sollemex.View.UserNameDialog>().Named<Window>("UserNameDialog");
			containerBuilder.RegisterType<Selsatia.Sollemex.Core.Ui.Dialogs.PasswordEnterDialogView>().Named<Window>("PasswordEnterDialogView");

			// IZipFile is built from DotNet45Zip, a new instance for each resolve.
			containerBuilder.RegisterType<DotNet45Zip>().As<IZipFile>();

			containerBuilder.RegisterType<View.CommissioningPopup>();
		}

		private static void RegisterModelInstances(ContainerBuilder containerBuilder)
		{
			// These registrations all have the default lifetime unless marked SingleInstance, so
			// state such as the current selection is not shared between consumers.
			containerBuilder.RegisterType<CurrentSelectedServiceProvider>().As<ICurrentSelectedServiceProvider>();
			containerBuilder.RegisterType<DeviceXmlSerializer>().As<IDeviceSerializer>();
			containerBuilder.RegisterType<ServiceConnector>().As<IServiceConnector>();
            containerBuilder.RegisterType<OpenFileDialogWrapper>().As<IOpenFileDialog>();
            containerBuilder.RegisterType<SaveFileDialogWrapper>().As<ISaveFileDialog>();
			containerBuilder.RegisterType<AssociationOperations>().As<IAssociationOperations>();
			// These model-analysis services are single instances and are shared by every consumer.
			containerBuilder.RegisterType<DataModelChildrenCollectionAnalyser>().As<IDataModelChildrenCollectionAnalyser>().SingleInstance();
			containerBuilder.RegisterType<ChildrenDepthAnalyser>().As<IChildrenDepthAnalyser>().SingleInstance();
			containerBuilder.RegisterType<MoveValidator>().As<IMoveValidator>().SingleInstance();
			containerBuilder.RegisterType<EntityHandler>().As<IEntityHandler>().SingleInstance();
			containerBuilder.RegisterType<UriLogicalAnalyser>().As<IUriLogicalAnalyser>().SingleInstance();
			containerBuilder.RegisterType<ServiceObjectRegistration>().As<IServiceObjectRegistration>().SingleInstance();
			containerBuilder.RegisterType<AssociationLinkCollectionFactory>().As<IAssociationLinkCollectionFactory>().SingleInstance();
			containerBuilder.RegisterType<AssociationLinkParser>().As<IAssociationLinkParser>();
			containerBuilder.RegisterType<AssociationLinkCreator>().As<IAssociationLinkCreator>();
			containerBuilder.RegisterType<ServiceEventManagerCreator>().SingleInstance();
			// One event client and one REST data model serve the whole application, while each
			// resolve of IWebClient builds a new web client.
			containerBuilder.RegisterType<ServiceEventClient>().As<IServiceEventClient>().SingleInstance();
			containerBuilder.RegisterType<ConfigurationServiceClient.ServiceEventHandling.WebClient>().As<IWebClient>();
			containerBuilder.RegisterType<RestDataModelInstance>().As<IRestDataModel>().SingleInstance();
			containerBuilder.RegisterType<IpConfiguration>().As<IIpConfiguration>();
			containerBuilder.RegisterType<ServiceChangeAddAssociationEventCreator>();
			containerBuilder.RegisterType<ServiceChangeDeleteAssociationEvent.ServiceChangeDeleteAssociationEventCreator>();
			containerBuilder.RegisterType<ServiceChangeEventFactory>().As<IServiceChangeEventFactory>().SingleInstance();
			// A single association collection repository is shared by every resolve of
			// IAssociationCollectionRepository.
			containerBuilder.RegisterType<FullLoadedCollectionRepository>().SingleInstance().As<IAssociationCollectionRepository>();
			// One registration with two As calls means IObjectCache and IObjectCacheFacade resolve
			// to the same shared cache instance.
			containerBuilder.RegisterType<ObjectCache>().As<IObjectCache>().As<IObjectCacheFacade>().SingleInstance();
			// Both WithMetadata calls add to the same ParserMetaData, so this parser carries
			// Category Service and Model ServiceEntryPointModel. A consumer that reads that
			// metadata can choose between this parser and the FileParser.
			containerBuilder.RegisterType<ServiceEntryPointModelParser>().As<IEntityParser>().WithMetadata<ParserMetaData>(builder =>
				{
					builder.For(s => s.Category, EntityType.Service);
				}).WithMetadata<ParserMetaData>(builder =>
				{
					builder.For(s => s.Model, typeof(ServiceEntryPointModel));
				});
			containerBuilder.RegisterType<ManualResetEventWrapper>().As<IManualResetEvent>();
			containerBuilder.RegisterType<Credentials>().As<ICredentials>();
			// The second IEntityParser, tagged with Category File and Model FileModel; a plain
			// single resolve of IEntityParser returns this one because it is registered later.
			containerBuilder.RegisterType<FileParser>().As<IEntityParser>().WithMetadata<ParserMetaData>(builder =>
				{
					builder.For(s => s.Category, EntityType.File);
				}).WithMetadata<ParserMetaData>(builder =>
				{
					builder.For(s => s.Model, typeof(FileModel));
				});
			// The Uri is built from ISettingsModel.ServiceUri on every resolve, so a changed
			// setting reaches connectors created afterwards. RelativeOrAbsolute accepts both
			// forms, but a null or malformed value makes the Uri constructor throw. Being later,
			// this factory takes precedence over the plain ServiceConnector registration above.
			containerBuilder.Register(c => new  ServiceConnector(new Uri(c.Resolve<ISettingsModel>().ServiceUri, UriKind.RelativeOrAbsolute),
													c.Resolve<ICredentials>()))
							.As<IServiceConnector>();
			containerBuilder.RegisterType<ServiceConnector.RequestCancellationToken>().As<IRequestCancellationToken>();
			// A single undo/redo operation object serves the application, so every consumer works
			// on the same history.
			containerBuilder.RegisterType<UndoRedoOperation>().SingleInstance().As<IUndoRedoOperation>();
			containerBuilder.RegisterType<ProjectOperations>().As<IProjectOperations>();
			containerBuilder.RegisterType<InternalModelIoCRepository>().As<IInternalModelIoCRepository>().SingleInstance();
			containerBuilder.RegisterType<DiscoveryService>().As<IDiscoveryService>().SingleInstance();
			containerBuilder.RegisterType<ModelCollectionRepository>().As<IModelCollectionRepository>().SingleInstance();
			containerBuilder.RegisterType<DiscoveredServiceModel>().As<IDiscoveredServiceModel>();
			containerBuilder.RegisterType<TemplateFileFetcher>().As<ITemplateFetcher>().SingleInstance();
			containerBuilder.RegisterType<ModelRepository>().As<IModelRepository>().SingleInstance();
			containerBuilder.RegisterType<AssociationLink>().As<IAssociationLink>();
			// DataModel and its sibling models are transient, so each resolve creates a new,
			// independent model object.
			containerBuilder.RegisterType<DataModel>().As<IDataModel>();
			containerBuilder.RegisterType<SerializableExportTemplate>().As<ISerializableExportTemplate>();
			containerBuilder.RegisterType<ModelDuplicator>().As<IModelDuplicator>();
		}
	}
}

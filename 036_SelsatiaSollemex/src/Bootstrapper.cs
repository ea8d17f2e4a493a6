/*
 * Builds and configures the application's Autofac container, then brings up the main window.
 * ConfigureContainerBuilder and LoadContextDependenTypes add registrations for dialogs, help,
 * regions, start-up arguments and small wrappers. CreateContainer then adds a second round to the
 * built container: the container itself under the name "root", plus whatever OverrideRegistrations
 * adds. ConfigureRegionAdapterMappings and InitializeShell resolve services from that finished
 * container, so they depend on it being built. HandleStartUp also resolves from it, handles the
 * start-up arguments and starts loading the device packages.
 */
using System.Threading;
using Autofac;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.Core;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Fundament;
using Selsatia.Sollemex.HelpSystem;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.CustomControls;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.View;
using Selsatia.Sollemex.ViewModel;
using Microsoft.Practices.ServiceLocation;
using Prism.Regions;
using System.Windows;
using Selsatia.Sollemex.Core.Interfaces;
using Selsatia.Sollemex.Interactivity.Help;
using IViewController = Selsatia.Sollemex.Core.Contracts.IViewController;

namespace Selsatia.Sollemex
{
    public class Bootstrapper : BootstrapperBase
    {
        #region fields

        /// <summary>
        /// Kept in a field so the named mutex stays referenced after InitializeShell returns.
        /// </summary>
        private Mutex mutexObvobexIsRunning;

        #endregion

        #region public methods

        /// <summary>
        /// Several calls here resolve a service and discard it, because resolving creates the
        /// instance if it does not exist yet. The observer is created before Execute runs, and the
        /// validation trigger service is created last.
        /// </summary>
        public void HandleStartUp()
        {
            Container.Resolve<ICurrentProjectObserver>();
            // The handler is registered as a singleton with a decorator around it, so this
            // resolves to the decorator, and Execute runs through it.
            Container.Resolve<IStartUpArgsHandler>().Execute();

            // Trigger Load of DevicePackages
            Container.Resolve<ILocalizedDevicePackageCollection>().InitializeAsync();
            // Neither initialisation is awaited, so HandleStartUp returns without waiting for the
            // device packages to finish loading.
            Container.Resolve<ILocatableDevicePackageCollection>().InitializeAsync();

            //Trigger ProjectValidationTriggerService
            Container.Resolve<IProjectValidationTriggerService>();
        }

        #endregion

        #region protected methods

        /// <summary>
        /// The base registrations come first. In Autofac a later registration for the same service
        /// becomes the default, so these can replace base defaults.
        /// </summary>
        protected override void ConfigureContainerBuilder(ContainerBuilder containerBuilder)
        {
            base.ConfigureContainerBuilder(containerBuilder);

            // One shared resetter is used for the whole container lifetime.
            containerBuilder.RegisterType<RegionResetter>().As<IRegionResetter>().SingleInstance();

            // With no lifetime given, Autofac creates a new, empty buffer for each resolve, so
            // values set on one instance are not seen through another.
            containerBuilder.RegisterType<StartUpValuesBuffer>().As<IStartUpValuesBuffer>();

            containerBuilder.RegisterType<CollectionViewProvider>().As<Universal.Interfaces.Helper.ICollectionViewProvider>();

            // Exposed under every interface the type implements, all backed by the same single
            // instance.
            containerBuilder.RegisterType<HelpProvider>().AsImplementedInterfaces().SingleInstance();

            // UsingConstructor with no types makes Autofac use the parameterless constructor.
            containerBuilder.RegisterType<HelpUrlProvider>().AsImplementedInterfaces().SingleInstance().UsingConstructor();

            // Registered as its concrete type because InitializeShell registers typeof(TopRegion)
            // with the "TopRegion" region. The single instance means that region always gets the
            // same view.
            containerBuilder.RegisterType<TopRegion>().SingleInstance();

            containerBuilder.RegisterType<TopRegionMenuViewModel>();

            containerBuilder.RegisterType<UserInformation>();

            containerBuilder.RegisterType<ViewInjector>().As<Core.Interfaces.IViewInjector>();

            // Named object registrations let a view be looked up by a string key. Two keys come
            // from ViewNames constants and two are literal strings.
            containerBuilder.RegisterType<UndoRedoButtonControl>().Named<object>(ViewNames.UndoRedoButtonControl);
            containerBuilder.RegisterType<CommissioningButton>().Named<object>("CommissioningButton");
            containerBuilder.RegisterType<MessageServiceControl>().Named<object>("MessageServiceControl");

            containerBuilder.RegisterType<QuickNavigationControl>().Named<object>(ViewNames.QuickNavigationControl);

            // DialogService resolves dialog views by name through IComponentContext, and one
            // shared instance serves every caller.
            containerBuilder.RegisterType<DialogService>().As<Selsatia.Sollemex.Universal.IDialogService>().SingleInstance();
        }

        /// <summary>
        /// Both adapters are resolved from Container, so this only works once the container has
        /// been built.
        /// </summary>
        protected override RegionAdapterMappings ConfigureRegionAdapterMappings()
        {
            var regionAdapterMappings = base.ConfigureRegionAdapterMappings();
            regionAdapterMappings.RegisterMapping(typeof (SelsatiaZoomListBox), Container.Resolve<ZoomListBoxRegionAdapter>());
            regionAdapterMappings.RegisterMapping(typeof(SelsatiaTabControl), Container.Resolve<TabControlRegionAdapter>());

            return regionAdapterMappings;
        }

        /// <summary>
        /// A second builder adds registrations to the already built container through Update. The
        /// container itself is registered under the name "root", so it is only returned when asked
        /// for by that name.
        /// </summary>
        protected override IContainer CreateContainer(ContainerBuilder containerBuilder)
        {
            var container = base.CreateContainer(containerBuilder);

            var scopeBuilder = new ContainerBuilder();
            scopeBuilder.RegisterInstance(container).Named<IContainer>("root");
            // Applied after the base registrations, so any override for the same service becomes
            // the new default.
            OverrideRegistrations(scopeBuilder);

            scopeBuilder.Update(container);

            return container;
        }

        /// <summary>
        /// The first four services are singletons. StartUpArgsProvider reads the start-up arguments
        /// once in its constructor, so they are captured a single time.
        /// </summary>
        protected override void LoadContextDependenTypes(ContainerBuilder containerBuilder)
        {
            containerBuilder.RegisterType<SettingsModel>().As<ISettingsModel>().SingleInstance();
            containerBuilder.RegisterType<ApplicationCommandService>().As<IApplicationCommandService>().SingleInstance();
            containerBuilder.RegisterType<StartUpArgsProvider>().As<IStartUpArgsProvider>().SingleInstance();
            containerBuilder.RegisterType<StartUpArgsHandler>().As<IStartUpArgsHandler>().SingleInstance();
            // RegisterDecorator wraps the StartUpArgsHandler in
            // StartUpArgsHandlerWithoutAssistantStatePersistence whenever IStartUpArgsHandler is
            // resolved.
            containerBuilder.RegisterDecorator<StartUpArgsHandler.StartUpArgsHandlerWithoutAssistantStatePersistence, IStartUpArgsHandler>();

            // The wrappers and the cursor factory have the default lifetime, so each resolve gets
            // a new instance.
            containerBuilder.RegisterType<DispatcherWrapper>().As<IDispatcher>();
            containerBuilder.RegisterType<ApplicationWrapper>().As<IApplication>();
            containerBuilder.RegisterType<ApplicationResourceFinder>().As<IApplicationResourceFinder>();

            containerBuilder.RegisterType<MouseCursorFactory>().As<IMouseCursorFactory>();
        }

        /// <summary>
        /// Steps run in this order: show the shell, create help content, create the mutex, fill the
        /// top region, then show the start screen.
        /// </summary>
        protected override void InitializeShell()
        {
            base.InitializeShell();

            // Main GUI
            Application.Current.MainWindow = (Window) Shell;
            // The cast throws if Shell is not a Window. A null Shell gives a null MainWindow, and
            // the ?. then skips Show.
            Application.Current.MainWindow?.Show();

            Container.Resolve<HelpContent>();

            // Requests initial ownership of a system-wide named mutex. Ownership is only granted
            // if this call creates it; any other process using the same name opens the same mutex.
            mutexObvobexIsRunning = new Mutex(true, "22421417-19AF-4F96-988E-978E5C9B2DCF");

            Container.Resolve<IRegionManagerWrapper>().RegisterViewWithRegion("TopRegion", typeof(TopRegion));

            // Shown last, once the main window is visible and the top region is registered.
            Container.Resolve<IViewController>().ShowStartScreen();
        }

        #endregion
    }
}

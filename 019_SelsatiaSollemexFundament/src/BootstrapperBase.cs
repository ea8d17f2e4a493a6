/*
 * Sets up the application's Prism bootstrapper on Autofac. ConfigureModuleCatalog lists the Prism
 * modules together with the names of the modules they depend on. ConfigureContainerBuilder fills
 * the Autofac builder in three steps: shared infrastructure types, then each module's registry,
 * then the derived class's own registrations. CreateShell then resolves the main window from the
 * built container. A static, lazily filled list of the concrete types found in Sollemex*.dll files
 * in the base directory is also kept.
 */
namespace Selsatia.Sollemex.Fundament
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using Autofac;
    using Core;
    using Core.EndUserDoc;
    using Core.Licensing;
    using Core.Project;
    using Core.Ui;
    using CustomControls;
    using Universal.FeatureToggles;
    using static Universal.FeatureToggles.FeatureToggle;
    using Selsatia.Sollemex.Universal.FileDialog;
    using Interactivity;
    using Interactivity.DialogHelper;
    using Interactivity.Help;
    using Universal.Logging;
    using Modules.AlarmSystem;
    using Modules.DoorCommunication;
    using Modules.GdsFunctionalChannels;
    using Modules.SelsatiaDevice;
    using Modules.SyriTro;
    using Modules.KNXDataPoint;
    using Modules.KnxDevices;
    using Modules.SecureDeviceAccess;
    using Modules.UpnpDiscovery;
    using Modules.Visualization;
    using Prism.Autofac;
    using Prism.Interactivity.InteractionRequest;
    using Prism.Modularity;
    using Universal;
    using Universal.Attributes;
    using Universal.Collections;
    using Universal.Extensions;
    using Universal.Helper;
    using Universal.Interfaces;
    using Universal.Interfaces.Attributes;
    using Universal.Interfaces.Helper;
    using Universal.Interfaces.Logging;
    using Universal.Statemachine;
    using Window = System.Windows.Window;

    public abstract class BootstrapperBase : AutofacBootstrapper
    {
        /// <summary>
        /// Stays null until the getter first runs. Because the field is static, it then holds the
        /// result of that one scan for the life of the process.
        /// </summary>
        private static IList<Type> allAssemblyTypes;

        private static IEnumerable<Type> AllAssemblyTypes
        {
            get
            {
                // The list is assigned before the scan starts, so every later call returns it as
                // the first scan left it, even when that scan found no files or loaded no types.
                if (allAssemblyTypes == null)
                {
                    allAssemblyTypes = new List<Type>();
                    // Only top-level files of the application base directory matching
                    // Sollemex*.dll are scanned; assemblies in subfolders are not included.
                    foreach (var assembly in Directory.GetFiles(
                                AppDomain.CurrentDomain.BaseDirectory,
                                "Sollemex*.dll",
                                SearchOption.TopDirectoryOnly))
                    {
                        // A failure while loading one file or reading its types is swallowed, for
                        // example when a matching file is not a .NET assembly. That file then adds
                        // no types and the scan goes on with the next file.
                        try
                        {
                            // Only concrete types are kept. Abstract classes are dropped, and so
                            // are interfaces, since they also report IsAbstract.
                            Assembly.LoadFrom(assembly).GetTypes()
                                .Where(t => !t.IsAbstract).ForEach(allAssemblyTypes.Add);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }

                return allAssemblyTypes;
            }
        }


        /// <summary>
        /// Base catalog setup runs first. Each module is then added under its Type.Name as the
        /// catalog name, with its assembly-qualified name so Prism can load it. Any further string
        /// argument names a module it depends on.
        /// </summary>
        protected override void ConfigureModuleCatalog()
        {
            base.ConfigureModuleCatalog();

            var knxDevicesModule = typeof(KnxDevicesModule);
            var coreModule = typeof(CoreModule);
            var coreProjectModule = typeof(CoreProjectModule);
            // Prism initialises modules in dependency order rather than in the order they are
            // added. Listing this module before KnxDevicesModule therefore works, as long as the
            // dependency string matches that module's catalog name.
            ModuleCatalog.AddModule(
                    new ModuleInfo(
                    typeof(ConfigurationServiceClient.ConfigurationServiceClientModule).Name,
                    typeof(ConfigurationServiceClient.ConfigurationServiceClientModule).AssemblyQualifiedName,
                    knxDevicesModule.Name));
            ModuleCatalog.AddModule(new ModuleInfo(coreModule.Name, coreModule.AssemblyQualifiedName));
            ModuleCatalog.AddModule(new ModuleInfo(coreProjectModule.Name, coreProjectModule.AssemblyQualifiedName));
            ModuleCatalog.AddModule(new ModuleInfo(typeof(CoreLicensingModule).Name, typeof(CoreLicensingModule).AssemblyQualifiedName));
            ModuleCatalog.AddModule(new ModuleInfo(typeof(CoreEndUserDocModule).Name, typeof(CoreEndUserDocModule).AssemblyQualifiedName));
            ModuleCatalog.AddModule(new ModuleInfo(typeof(CoreUiModule).Name, typeof(CoreUiModule).AssemblyQualifiedName));
            ModuleCatalog.AddModule(
                    new ModuleInfo(
                    typeof(global::Sollemex.LogicModule.Editor.LogicEditorModule).Name,
                    typeof(global::Sollemex.LogicModule.Editor.LogicEditorModule).AssemblyQualifiedName,
                    knxDevicesModule.Name));
            ModuleCatalog.AddModule(new ModuleInfo(typeof(AlarmSystemModule).Name, typeof(AlarmSystemModule).AssemblyQualifiedName));
            ModuleCatalog.AddModule(new ModuleInfo(typeof(SelsatiaDeviceModule).Name, typeof(SelsatiaDeviceModule).AssemblyQualifiedName, knxDevicesModule.Name));
            ModuleCatalog.AddModule(new ModuleInfo(typeof(DoorCommunicationModule).Name, typeof(DoorCommunicationModule).AssemblyQualifiedName));
            ModuleCatalog.AddModule(new ModuleInfo(typeof(GdsFunctionalChannelsModule).Name, typeof(GdsFunctionalChannelsModule).AssemblyQualifiedName));
            var knxdatapointModule = typeof(KnxDataPointModule);
            ModuleCatalog.AddModule(new ModuleInfo(knxdatapointModule.Name, knxdatapointModule.AssemblyQualifiedName));
            // This forms a dependency chain: KnxDataPointModule is initialised before
            // KnxDevicesModule, and KnxDevicesModule before ConfigurationServiceClientModule,
            // LogicEditorModule and SelsatiaDeviceModule.
            ModuleCatalog.AddModule(new ModuleInfo(knxDevicesModule.Name, knxDevicesModule.AssemblyQualifiedName, knxdatapointModule.Name));
            ModuleCatalog.AddModule(new ModuleInfo(typeof(SecureDeviceAccessModule).Name, typeof(SecureDeviceAccessModule).AssemblyQualifiedName));
            ModuleCatalog.AddModule(new ModuleInfo(typeof(VisualizationModule).Name, typeof(VisualizationModule).AssemblyQualifiedName));
            ModuleCatalog.AddModule(new ModuleInfo(typeof(Core.Commissioning.CommissioningModule).Name, typeof(Core.Commissioning.CommissioningModule).AssemblyQualifiedName));
            ModuleCatalog.AddModule(new ModuleInfo(typeof(SyriTroModule).Name, typeof(SyriTroModule).AssemblyQualifiedName));
        }

        /// <summary>
        /// Order matters here. In Autofac a later registration of the same service becomes the
        /// default, so the module registries below can replace types registered by
        /// LoadAllOtherTypes.
        /// </summary>
        protected override void ConfigureContainerBuilder(ContainerBuilder containerBuilder)
        {
            base.ConfigureContainerBuilder(containerBuilder);

            LoadAllOtherTypes(containerBuilder);

            containerBuilder.RegisterModule<ConfigurationServiceClient.ConfigurationServiceClientModuleRegistry>();
            containerBuilder.RegisterModule<CoreModuleRegistry>();
            containerBuilder.RegisterModule<CoreProjectModuleRegistry>();
            containerBuilder.RegisterModule<CoreLicensingModuleRegistry>();
            containerBuilder.RegisterModule<CoreEndUserDocModuleRegistry>();
            containerBuilder.RegisterModule<CoreUiModuleRegistry>();
            containerBuilder.RegisterModule<global::Sollemex.LogicModule.Editor.LogicEditorModuleRegistry>();
            containerBuilder.RegisterModule<AlarmSystemModuleRegistry>();
            containerBuilder.RegisterModule<SelsatiaDeviceModuleRegistry>();
            containerBuilder.RegisterModule<DoorCommunicationModuleRegistry>();
            containerBuilder.RegisterModule<GdsFunctionalChannelsRegistry>();
            containerBuilder.RegisterModule<KnxDataPointModuleRegistry>();
            containerBuilder.RegisterModule<KnxDevicesModuleRegistry>();
            containerBuilder.RegisterModule<SecureDeviceAccessModuleRegistry>();
            containerBuilder.RegisterModule<UpnpDiscoveryModuleRegistry>();
            containerBuilder.RegisterModule<VisualizationModuleRegistry>();
            containerBuilder.RegisterModule<Core.Commissioning.CommissioningModuleRegistry>();
            containerBuilder.RegisterModule<SyriTroModuleRegistry>();
            // Runs last, so the derived class's context-specific registrations take precedence
            // over everything registered above.
            LoadContextDependenTypes(containerBuilder);
        }

        /// <summary>
        /// Empty by default. A derived class may override it to add registrations to the given
        /// builder.
        /// </summary>
        protected virtual void OverrideRegistrations(ContainerBuilder updater)
        {
        }

        /// <summary>
        /// Every concrete bootstrapper must supply this. It receives the same builder after all the
        /// module registries have been added.
        /// </summary>
        protected abstract void LoadContextDependenTypes(ContainerBuilder containerBuilder);

        /// <summary>
        /// Prism calls this after the container is built. Resolving Shell through the container
        /// lets Autofac inject its constructor dependencies.
        /// </summary>
        protected override System.Windows.DependencyObject CreateShell()
        {
            return Container.Resolve<Shell>();
        }

        /// <summary>
        /// Registers shared infrastructure. Types marked SingleInstance give one shared object to
        /// every consumer; all other types use Autofac's default and create a new instance on each
        /// resolution.
        /// </summary>
        private static void LoadAllOtherTypes(ContainerBuilder containerBuilder)
        {
            containerBuilder.RegisterType<CommandMessageDecorator>().As<ICommandMessageDecorator>();
            containerBuilder.RegisterType<AssemblyWrapper>().As<IAssembly>();
            containerBuilder.RegisterType<ObvobexLogger>().As<IObvobexLogger>();
            containerBuilder.RegisterType<PropertyObserverFactory>().As<IPropertyObserverFactory>().SingleInstance();
            containerBuilder.RegisterType<WeakCollectionChangeEventManagerProvider>().As<IWeakCollectionChangeEventManagerProvider>().SingleInstance();
            containerBuilder.RegisterType<WeakPropertyChangedEventManagerProvider>().As<IWeakPropertyChangedEventManagerProvider>().SingleInstance();
            containerBuilder.RegisterType<CollectionObserverFactory>().As<ICollectionObserverFactory>();
            containerBuilder.RegisterType<HelpContent>().SingleInstance();
            containerBuilder.RegisterType<FeatureToggleWrapper>().As<IFeatureToggle>();
            // The delegate runs at resolution time, so each Window dependency gets whatever
            // Application.Current.MainWindow is at that moment, not a value captured at startup.
            containerBuilder.Register(c => System.Windows.Application.Current.MainWindow).As<Window>();
            RegisterModelInstances(containerBuilder);
            containerBuilder.RegisterType<FilteredCollectionFactory>().As<IFilteredCollectionFactory>().SingleInstance();
            // This is an open generic registration: a request for IFilteredCollection<T> builds a
            // FilteredCollection<T> for that T. CollectionSynchronizer<> on the next line is
            // registered only as its own closed types.
            containerBuilder.RegisterGeneric(typeof(FilteredCollection<>)).As(typeof(IFilteredCollection<>));
            containerBuilder.RegisterGeneric(typeof(CollectionSynchronizer<>));
            containerBuilder.RegisterType<GhostPreviewCollection>().As<IGhostPreviewCollection>();
            containerBuilder.RegisterType<SynchronizedObservedPropertyCollectionFactory>().As<ISynchronizedObservedPropertyCollectionFactory>();
            containerBuilder.RegisterGeneric(typeof(SynchronizedObservedPropertyCollection<>)).As(typeof(ISynchronizedObservedPropertyCollection<>));
            containerBuilder.RegisterType<ControlResetter>().As<IControlResetter>().SingleInstance();
            containerBuilder.RegisterType<ClipboardAbstraction>().As<IClipboard>().SingleInstance();
            containerBuilder.RegisterType<ZoomListBoxRegionAdapter>();
            containerBuilder.RegisterType<TabControlRegionAdapter>();
            containerBuilder.RegisterType<DialogConfirmation>();
            containerBuilder.RegisterType<InteractionRequest<Confirmation>>();
            containerBuilder.RegisterType<InteractionRequest<DialogConfirmation>>();

            // UsingConstructor with no types makes Autofac use the parameterless constructor, even
            // when other constructors exist.
            containerBuilder.RegisterType<DotNet45Zip>().As<IZipFile>().UsingConstructor();
            containerBuilder.RegisterType<CultureInfoHelper>().As<ICultureInfoHelper>();
            containerBuilder.RegisterType<EnumAttributeReceiver>().As<IEnumAttributeReceiver>();
            // One shared instance serves all consumers. Its properties still read the current
            // settings values on each access.
            containerBuilder.RegisterType<ApplicationSettings>().As<IApplicationSettings>().SingleInstance();
            containerBuilder.RegisterType<Core.Navigation.NewWindowManager>().As<Core.Contracts.Navigation.INewWindowManager>().SingleInstance();
            containerBuilder.RegisterGeneric(typeof(DifferenceDetectorResult<>)).As(typeof(IDifferenceDetectorResult<>));
            containerBuilder.RegisterType<MealyStateMachine>();
        }

        /// <summary>
        /// The file dialog wrappers and the reset event wrapper are created new on each resolution,
        /// while FileService is shared.
        /// </summary>
        private static void RegisterModelInstances(ContainerBuilder containerBuilder)
        {
            containerBuilder.RegisterType<OpenFileDialogWrapper>().As<IOpenFileDialog>();
            containerBuilder.RegisterType<SaveFileDialogWrapper>().As<ISaveFileDialog>();
            containerBuilder.RegisterType<ManualResetEventWrapper>().As<IManualResetEvent>();
            containerBuilder.RegisterType<FileService>().As<IFileService>().SingleInstance();
        }
    }
}

/*
 * Registers Core services with an Autofac ContainerBuilder, in six private static methods covering
 * data points, the device connection state machine, devices, discovery, model validation and
 * navigation. Each method only adds registrations to the builder passed in and keeps no state of
 * its own. Order still matters wherever several registrations expose the same service, because
 * Autofac returns the last one for a single resolve and all of them, in registration order, for an
 * IEnumerable. Types marked SingleInstance are shared for the container's lifetime, the rest are
 * created anew per resolve, and the IStartable ones are built and started when the container is
 * built.
 */
using System;
using System.Diagnostics.CodeAnalysis;

using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.AssociationModels;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Device.Capability;
using Selsatia.Sollemex.Core.Contracts.Device.ViewModel;
using Selsatia.Sollemex.Core.Contracts.Discovery;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings.ViewModels;
using Selsatia.Sollemex.Core.Contracts.Security;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Core.DataPoints;
using Selsatia.Sollemex.Core.DataPoints.DataPointOnlineMonitoringService;
using Selsatia.Sollemex.Core.DataPoints.Models;
using Selsatia.Sollemex.Core.Device;
using Selsatia.Sollemex.Core.Device.Assignment;
using Selsatia.Sollemex.Core.Device.Assignment.Interfaces;
using Selsatia.Sollemex.Core.Device.BunchOfKeys;
using Selsatia.Sollemex.Core.Device.ReleaseServices;
using Selsatia.Sollemex.Core.Device.ReleaseServices.Interfaces;
using Selsatia.Sollemex.Core.Discovery;
using Selsatia.Sollemex.Core.DevicePackage;
using Selsatia.Sollemex.Core.GdsApi;
using Selsatia.Sollemex.Core.Interfaces;
using Selsatia.Sollemex.Core.Interfaces.Navigation;
using Selsatia.Sollemex.Core.Model.Validation;
using Selsatia.Sollemex.Core.Navigation;
using Selsatia.Sollemex.Core.Project;
using Selsatia.Sollemex.Core.Security;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Statemachine;
using Selsatia.Sollemex.Universal.Types;
using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;

using Autofac;
using IDeviceViewModel = Selsatia.Sollemex.Core.Contracts.Device.ViewModel.IDeviceViewModel;
using Selsatia.Sollemex.Core.Navigation.BreadCrumbNameResolvers;


namespace Selsatia.Sollemex.Core
{
    /// <summary>
    /// Module registry for Core module.
    /// </summary>
    public partial class CoreModuleRegistry : Module
    {
        /// <summary>
        /// Loads all types of data point
        /// </summary>
        /// <param name="containerBuilder">The container builder.</param>
        private static void LoadDataPointTypes(ContainerBuilder containerBuilder)
        {
            // No lifetime is given, so each resolve of IDataPointPropertiesValidator gets a fresh
            // validator.
            containerBuilder.RegisterType<DataPointPropertiesValidator>()
                .As<IDataPointPropertiesValidator>()
                ;

            // One registration exposed under two interfaces; as it is not shared, asking for
            // IDataPointTileViewModel and IQuickNavigationItemViewModel separately yields two
            // distinct tiles.
            containerBuilder.RegisterType<DataPointTileViewModel>()
                .As<IDataPointTileViewModel>()
                .As<IQuickNavigationItemViewModel>()
                ;
            containerBuilder.RegisterType<DeviceDataPointModel>()
                .As<IDeviceDataPointModel>()
                ;
            containerBuilder.RegisterType<InternalChannelProvider>()
                .As<IInternalChannelProvider>()
                .As<Contracts.Device.IChannelProvider>()
                ;

            // The two metadata calls add Category = DeviceDataPoint and Model =
            // typeof(DeviceDataPointModel) to the same registration, so a consumer holding all
            // IEntityParser registrations can pick this parser by those values instead of by type.
            containerBuilder.RegisterType<DeviceDataPointModelParser>()
                .As<IEntityParser>()
                .WithMetadata<ParserMetaData>(m =>
                {
                    m.For(s => s.Category, EntityType.DeviceDataPoint);
                })
                .WithMetadata<ParserMetaData>(
                        m =>
                            m.For(em => em.Model, typeof(DeviceDataPointModel))
                );

            // Once As<IDeviceDataPointModel> is used above, Autofac no longer exposes the concrete
            // type, so this second registration is what lets DeviceDataPointModel itself be
            // resolved directly.
            containerBuilder.RegisterType<DeviceDataPointModel>();

            // ExternallyOwned means the container never disposes channel models it creates;
            // whoever resolves one is responsible for disposing it.
            containerBuilder.RegisterType<ChannelModel>()
                .As<IChannelModel>()
                .ExternallyOwned();

            // Shared for the container's lifetime, so every consumer sees the same provider.
            containerBuilder.RegisterType<DefinitionsNameProvider>()
                .As<IDefinitionsNameProvider>()
                .SingleInstance();

            containerBuilder.RegisterType<EntityAddressingScheme>()
                .As<IEntityAddressingScheme>()
                .SingleInstance();

            // SingleInstance across both interfaces means IDataPointOnlineMonitoringService and
            // IDataPointOnlineMonitoringInformation resolve to the very same object, so monitoring
            // state changed through one is visible through the other.
            containerBuilder.RegisterType<DataPointOnlineMonitoringService>()
                .As<IDataPointOnlineMonitoringService>()
                .As<IDataPointOnlineMonitoringInformation>()
                .SingleInstance();

            // Both resolvers below register as IDataPointDisplayNameResolver; an IEnumerable gets
            // both in this order, while a single resolve gets the later
            // InternalDataPointDisplayNameResolver.
            containerBuilder.RegisterType<DeviceDataPointDisplayNameResolver>()
                .As<IDataPointDisplayNameResolver>();

            containerBuilder.RegisterType<InternalDataPointDisplayNameResolver>()
                .As<IDataPointDisplayNameResolver>();

            // The factory is shared; its own dependencies decide which display name resolver it
            // hands out.
            containerBuilder.RegisterType<DataPointDisplayNameResolverFactory>()
                            .As<IDataPointDisplayNameResolverFactory>()
                            .SingleInstance();

            containerBuilder.RegisterType<ResolveDataPointInvalidityService>()
                            .As<IResolveDataPointInvalidityService>();

            // The nested class is registered under its own interface, separate from the outer
            // service above.
            containerBuilder.RegisterType<ResolveDataPointInvalidityService.ResolveDataPointviewInvalidityService>()
                            .As<IResolveDataPointviewInvalidityService>();

            // One shared style service for the container's lifetime.
            containerBuilder.RegisterType<GroupAddressStyleService>()
                            .As<IGroupAddressStyleService>()
                            .SingleInstance();
        }

        /// <summary>
        /// Loads the device state machine stuffs.
        /// </summary>
        /// <param name="containerBuilder">The container builder.</param>
        private static void LoadDeviceStateTypes(ContainerBuilder containerBuilder)
        {
            // Registered only as its concrete type and not shared, so each resolve creates a new
            // state machine.
            containerBuilder.RegisterType<GdsConnectionStateMachine>();
            containerBuilder.RegisterType<SynchronizationEventFactory>().As<ISynchronizationEventFactory>();
            // The connection factory and the pool below are singletons, so every consumer works
            // against the same pool of stateful connections.
            containerBuilder.RegisterType<ConnectionFactory>().As<IConnectionFactory>().SingleInstance();
            containerBuilder.RegisterType<StatefulConnectionPool>().As<IStatefulConnectionPool>().SingleInstance();
            // PreserveExistingDefaults keeps this from replacing any other
            // IStatefulDeviceConnection registration as the default; it serves a single resolve
            // only when nothing else is registered, and still appears in an IEnumerable.
            containerBuilder.RegisterType<StatefulDeviceConnection>().As<IStatefulDeviceConnection>().PreserveExistingDefaults();
            // Transition and command result factories are not shared, so each consumer gets its
            // own instance.
            containerBuilder.RegisterType<TransitionFactory>()
                .As<ITransitionFactory>();

            containerBuilder.RegisterType<ConnectionCommandResultFactory>()
                .As<IConnectionCommandResultFactory>();

            containerBuilder.RegisterType<GdsSystemPropertiesService>()
                .As<IGdsSystemPropertiesService>();

            // The description parser is shared for the container's lifetime.
            containerBuilder.RegisterType<SelsatiaDeviceDescriptionParser>()
                .As<ISelsatiaDeviceDescriptionParser>()
                .SingleInstance();
        }

        /// <summary>
        /// Loads all types of Device.
        /// </summary>
        /// <param name="containerBuilder">The container builder.</param>
        private static void LoadDeviceTypes(ContainerBuilder containerBuilder)
        {
            // The shared password service is wrapped by the decorator on the next line, so
            // IDevicePasswordService consumers receive
            // DevicePasswordServiceProjectPasswordDecorator around it rather than the bare
            // service.
            containerBuilder.RegisterType<DevicePasswordService>()
                            .As<IDevicePasswordService>()
                            .SingleInstance();

            containerBuilder.RegisterDecorator<DevicePasswordService.DevicePasswordServiceProjectPasswordDecorator, IDevicePasswordService>();

            // Registered only as IStartable, this singleton is never injected elsewhere; Autofac
            // creates it and calls Start when the container is built, and it acts on its own from
            // then on.
            containerBuilder.RegisterType<DevicePasswordBunchOfKeysService>()
                            .As<IStartable>()
                            .SingleInstance();

            // Same pattern as above: started with the container and not resolvable under any other
            // service.
            containerBuilder.RegisterType<DeviceModelCertificateObserver>()
                            .As<IStartable>()
                            .SingleInstance();

            // Not shared; each resolve of IDeviceConnector or IConnectionGuard builds a new
            // instance.
            containerBuilder.RegisterType<DeviceConnector>()
                            .As<IDeviceConnector>();

            containerBuilder.RegisterType<ConnectionGuard>()
                            .As<IConnectionGuard>();

            containerBuilder.RegisterType<SelsatiaDeviceInitialCredentialsProvider>()
                .As<ISelsatiaDeviceInitialCredentialsProvider>();

            containerBuilder.RegisterType<SelsatiaDeviceInitialPasswordProvider>()
                .As<ISelsatiaDeviceInitialPasswordProvider>();

            containerBuilder.RegisterType<CacheProjectPasswordContext>()
                            .As<ICacheProjectPasswordContext>();

            containerBuilder.RegisterType<Security.DevicePasswordDialogFactory>()
                            .As<IDevicePasswordDialogFactory>();

            // The first of three IDeviceCapabilityValidator registrations; its predicate accepts a
            // DeviceDefinition version whose Major is 1 or 2, so 2.4 passes and 3.0 does not.
            containerBuilder.Register(ctx => new ComponentDeviceCapabilityValidator(
                                                pvm => pvm.DeviceDefinition.Version,
                                                ver => ver.Major == 1 || ver.Major == 2))
                            .As<IDeviceCapabilityValidator>();

            containerBuilder.RegisterType<SaveTimeConfigurationOperation>()
                .As<ISaveTimeConfigurationOperation>();

            // Checks FirmwareUpdateXmlRpc.Version against a fixed Version(1, 0) rather than a
            // predicate; how that comparison is made lies in ComponentDeviceCapabilityValidator.
            containerBuilder.Register(ctx => new ComponentDeviceCapabilityValidator(
                                                pvm => pvm.FirmwareUpdateXmlRpc.Version,
                                                new Version(1, 0)))
                            .As<IDeviceCapabilityValidator>();

            // Exposed both as the default creator and under the name "DeviceViewModelCreator", so
            // code can resolve it by name even if another default creator is registered.
            containerBuilder.RegisterType<DeviceViewModelCreator>()
                            .As<IViewModelCreator<IPhysicalDeviceModel, IDeviceViewModel>>()
                            .Named<IViewModelCreator<IPhysicalDeviceModel, IDeviceViewModel>>("DeviceViewModelCreator");

            // The third capability validator checks ConfigurationService.Version; being registered
            // last, it is the one returned when a single IDeviceCapabilityValidator is resolved,
            // while an IEnumerable returns all three in this order.
            containerBuilder.Register(ctx => new ComponentDeviceCapabilityValidator(
                                                pvm => pvm.ConfigurationService.Version,
                                                new Version(1, 0)))
                            .As<IDeviceCapabilityValidator>();

            containerBuilder.RegisterType<DeviceReadyService>()
                            .As<IDeviceReadyService>();
                                        
            containerBuilder.RegisterType<DeviceErrorHelper>()
                            .As<IDeviceErrorHelper>();

            containerBuilder.RegisterType<AssignedDeviceViewModel>()
                            .As<IAssignedDeviceViewModel>();

            containerBuilder.RegisterType<DeviceResolver>()
                            .As<IDeviceResolver>();

            // The device collection provider is shared, so all consumers see the same collection.
            containerBuilder.RegisterType<DevicesCollectionProvider>()
                            .As<IDevicesCollectionProvider>()
                            .SingleInstance();

            // Another IStartable singleton, started with the container and not injected elsewhere.
            containerBuilder.RegisterType<DeviceCloseProjectHandler>()
                            .As<IStartable>()
                            .SingleInstance();

            // PhysicalDeviceModel is one of two IServiceObject registrations here; an IEnumerable
            // of IServiceObject gets both, and a single resolve gets the later
            // DeviceCommissioningState.
            containerBuilder.RegisterType<PhysicalDeviceModel>()
                            .As<IPhysicalDeviceModel>()
                            .As<IServiceObject>();

            containerBuilder.RegisterType<DeviceType>()
                .As<IDeviceType>();

            // Associates entity type Device with PhysicalDeviceModel and DeviceAssociationModel
            // through the helper extension.
            containerBuilder.RegisterAssociationCapableParser<PhysicalDeviceModelParser>(
                EntityType.Device, typeof(PhysicalDeviceModel), typeof(DeviceAssociationModel));

            // Keyed by system type, so the sub devices of Knx, Generic, Dcs and Sda devices all map to SubDeviceModel;
            // resolving by any other SystemTypeEnum key fails unless another registration supplies
            // it.
            containerBuilder.RegisterType<SubDeviceModel>()
                .As<ISubDeviceModel>()
                .Named<ISubDeviceModel>("SubDeviceModel")
                .Keyed<ISubDeviceModel>(SystemTypeEnum.Knx)
                .Keyed<ISubDeviceModel>(SystemTypeEnum.Generic)
                .Keyed<ISubDeviceModel>(SystemTypeEnum.Dcs).Keyed<ISubDeviceModel>(SystemTypeEnum.Sda);

            // One registration serving both IEntityParser and ISubDeviceModelParser, tagged with
            // Category = Device and Model = typeof(SubDeviceModel) so it can be told apart from
            // the physical device parser, which also has Category Device.
            containerBuilder.RegisterType<SubDeviceModelParser>()
                .As<IEntityParser>()
                .As<ISubDeviceModelParser>()
                .WithMetadata<ParserMetaData>(m =>
                {
                    m.For(em => em.Category, EntityType.Device);
                })
                .WithMetadata<ParserMetaData>(
                        m =>
                            m.For(em => em.Model, typeof(SubDeviceModel))
                );

            containerBuilder.RegisterType<PackageVariableResolver>().As<IPackageVariableResolver>();

            containerBuilder.RegisterType<FirmwareVersionRangeCalculator>()
                            .As<IFirmwareVersionRangeCalculator>();

            containerBuilder.RegisterType<LocalizedDevicePackageInformationService>()
                            .As<ILocalizedDevicePackageInformationService>();

            // Also exposed as IServiceObject; the decorator below wraps only
            // IDeviceCommissioningState, so resolving it as IServiceObject gives the undecorated
            // instance.
            containerBuilder.RegisterType<DeviceCommissioningState>()
                .As<IDeviceCommissioningState>()
                .As<IServiceObject>();

            // Consumers of IDeviceCommissioningState receive DeviceCommissioningStateVersionGuard
            // wrapping the real state.
            containerBuilder.RegisterDecorator<DeviceCommissioningState.DeviceCommissioningStateVersionGuard, IDeviceCommissioningState>();

            containerBuilder.RegisterType<SelectDeviceDialogViewModel>()
                            .As<ISelectDeviceDialogViewModel>()
                            ;

            // The pairing and assignment services are not shared; each dialog or consumer gets its
            // own instance.
            containerBuilder.RegisterType<DevicePairService>()
                .As<IDevicePairService>();
            containerBuilder.RegisterType<DeviceAssignment>()
                .As<IDeviceAssignment>();
            containerBuilder.RegisterType<PairingNoteConfigurationFactory>()
                .As<IPairingNoteConfigurationFactory>();
            containerBuilder.RegisterType<DeviceSelector>()
                .As<IDeviceSelector>();
            containerBuilder.RegisterType<MatchingDevices>()
                .As<IMatchingDevices>();
            containerBuilder.RegisterType<DevicePairNoteDialogViewModel>()
                 .As<IDevicePairNoteDialogViewModel>();

            containerBuilder.RegisterType<AssigningDeviceDialogViewModel>()
                .As<IAssigningDeviceDialogViewModel>();

            containerBuilder.RegisterType<ChannelInformationCreator>()
                .As<IChannelInformationCreator>();

            containerBuilder.RegisterType<ReleaseEntityService>()
                .As<IReleaseEntityService>();

            containerBuilder.RegisterType<ReleaseChannelDispatcher>()
                .As<IReleaseChannelDispatcher>();

            // Registered by name only, so it resolves solely as the named IConfigurationClearer
            // "ChannelClearerBase" and not as a plain IConfigurationClearer.
            containerBuilder.RegisterType<ChannelModelClearer>()
                .Named<IConfigurationClearer>("ChannelClearerBase");

            // Likewise reachable only by the name "ChannelInitializerBase".
            containerBuilder.RegisterType<ReInitializeChannel>()
                .Named<IReInitializer>("ChannelInitializerBase");

            containerBuilder.RegisterType<ReleaseDatapointsService>()
                .As<IReleaseDatapointsService>();

            containerBuilder.RegisterType<DeviceSideBarService>()
                            .As<IDeviceSideBarService>();
        }

        /// <summary>
        /// Loads all Device discovery services.
        /// </summary>
        /// <param name="containerBuilder">The container builder.</param>
        private static void LoadDiscoveryTypes(ContainerBuilder containerBuilder)
        {
            // The discovered device model factory is shared for the container's lifetime.
            containerBuilder.RegisterType<DiscoveredDeviceModelFactory>()
                            .As<IDiscoveredDeviceModelFactory>()
                            .SingleInstance();

            containerBuilder.RegisterType<DiscoveredDeviceModel>()
                            .As<IDiscoveredDeviceModel>();

            // Being a singleton also exposed as IDictionary<string, IDiscoveredDeviceModel>, any
            // component asking for that dictionary type receives this same discovered device
            // collection.
            containerBuilder.RegisterType<DiscoveredDeviceCollection>()
                            .As<IDiscoveredDeviceCollection>()
                            .As<System.Collections.Generic.IDictionary<string, IDiscoveredDeviceModel>>()
							.SingleInstance();

            // Event args and device models are not shared, so each resolve creates a new object.
            containerBuilder.RegisterType<DeviceDiscoveryEventArgs>()
                            .As<IDeviceDiscoveryEventArgs>();

            // The discovered devices as view models, kept up to date by the observer that the shell starts.
            containerBuilder.RegisterType<DiscoveredDeviceViewModel>()
                            .As<IDiscoveredDeviceViewModel>();
            // The view model collection and the observer are singletons, so there is one list of
            // discovered view models for the whole container.
            containerBuilder.RegisterType<DiscoveredDeviceViewModelCollection>()
                            .As<Interfaces.Modules.UpnpDiscoveryModule.IDiscoveredDeviceViewModelCollection>()
                            .SingleInstance();
            containerBuilder.RegisterType<DiscoveredDeviceCollectionObserver>()
                            .As<Interfaces.Modules.UpnpDiscoveryModule.IDiscoveredDeviceCollectionObserver>()
                            .SingleInstance();

            // One shared manager serves IDeviceDiscoveryManager consumers and is also started as
            // IStartable when the container is built, so discovery is already running when the
            // manager is first injected.
            containerBuilder.RegisterType<DeviceDiscoveryManager>()
                            .As<IDeviceDiscoveryManager>()
                            .As<IStartable>()
                            .SingleInstance();
        }

        /// <summary>
        /// Loads Model validation services.
        /// </summary>
        /// <param name="containerBuilder">The container builder.</param>
        private static void LoadModelValidation(ContainerBuilder containerBuilder)
        {
            // Reachable both as the default IPropertyValidator and by the name "EntityName".
            containerBuilder.RegisterType<NamePropertyValidator>()
                            .As<IPropertyValidator>()
                            .Named<IPropertyValidator>("EntityName");
        }

        /// <summary>
        /// Loads navigation services.
        /// </summary>
        /// <param name="containerBuilder">The container builder.</param>
        private static void LoadNavigationTypes(ContainerBuilder containerBuilder)
        {
            // Not shared; each consumer gets its own region manager wrapper.
            containerBuilder.RegisterType<RegionManagerWrapper>()
                .As<IRegionManagerWrapper>()
                ;

            containerBuilder.RegisterType<NavigationRequestCreator>()
                .As<INavigationRequestCreator>()
                ;
            
            containerBuilder.RegisterType<NavigationRequestPerformer>()
                .As<INavigationRequestPerformer>()
                ;

            // Navigation requests are created per resolve, so each navigation works on a fresh
            // request object.
            containerBuilder.RegisterType<NavigationRequest>()
                .As<INavigationRequest>()
                ;

            // The history is shared for the container's lifetime, so every consumer reads and
            // writes the same navigation history.
            containerBuilder.RegisterType<NavigationHistory>()
                .As<INavigationHistory>()
                .SingleInstance()
                ;

            // Each resolve yields a new entry to be added to the shared history.
            containerBuilder.RegisterType<NavigationHistoryEntry>()
                .As<INavigationHistoryEntry>()
                ;

            containerBuilder.RegisterType<BreadCrumbNameManager>()
                .As<IBreadCrumbNameManager>()
                ;

            // The navigation service is a singleton, while its request creator and performer above
            // are created per resolve.
            containerBuilder.RegisterType<NavigationService>()
                .As<INavigationService>()
                .SingleInstance()
                ;

            // Registered as an IBreadCrumbNameResolver; other resolvers for that service would
            // appear alongside it in an IEnumerable.
            containerBuilder.RegisterType<FallbackResolver>()
                .As<IBreadCrumbNameResolver>()
                ;

            // License management and project navigation helpers are not shared and are created per
            // resolve.
            containerBuilder.RegisterType<LicenseManagementNavigator>()
                .As<ILicenseManagementNavigator>()
                ;

            containerBuilder.RegisterType<ProjectNavigation>()
                .As<IProjectNavigation>()
                ;
        }
    }
}

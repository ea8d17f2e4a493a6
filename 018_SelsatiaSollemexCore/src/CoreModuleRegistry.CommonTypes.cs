/*
 * Registers the core module's shared services, view models, parsers, validators and factories with
 * an Autofac container builder. Everything happens in one static method that takes the builder and
 * adds registrations in sequence; nothing is resolved here except inside the activation handler of
 * the selected-tree-item provider. Lifetimes differ: types marked SingleInstance are shared by
 * every consumer of the container, and all others get a new instance per resolve. Several services
 * receive more than one registration, so the order of these calls decides which one a plain
 * resolve returns, while an IEnumerable resolve returns all of them.
 */
namespace Selsatia.Sollemex.Core
{
    using Autofac;
    using AssociationModels;
    using ChangeLog.Models;
    using Collections;
    using ConfigurationServiceClient.Contracts;
    using ConfigurationServiceClient.Contracts.AssociationsModels;
    using Contracts;
    using Contracts.AssociationModels;
    using Contracts.Buildings;
    using Contracts.ChangeLog;
    using Contracts.ChangeLog.Model;
    using Contracts.Collections;
    using Contracts.Commissioning;
    using Contracts.Components;
    using Contracts.DataPoints;
    using Contracts.Device;
    using Contracts.Device.Capability;
    using Contracts.Device.ViewModel;
    using Contracts.GdsApi;
    using Contracts.Http;
    using Contracts.Images;
    using Contracts.Licensing;
    using Contracts.Navigation;
    using Contracts.Operations;
    using Contracts.Package;
    using Contracts.ProjectSettings;
    using Contracts.ProjectSettings.ViewModels;
    using Contracts.Projects.Operations;
    using Contracts.ScanCertificate;
    using Contracts.UndoRedo;
    using Contracts.Validation;
    using Contracts.WorkInProgress;
    using Common;
    using CommonInformation;
    using CoreObjects;
    using DataPoints;
    using DataPoints.Models;
    using Device;
    using DeviceDataStorage;
    using DragDropTransferObjects;
    using GdsApi;
    using Helper;
    using Http;
    using Interfaces;
    using Interfaces.ChangeLog;
    using Interfaces.CommonInformation;
    using Interfaces.DeviceDataStorage;
    using Interfaces.GdsApi;
    using Licensing;
    using Licensing.ExtensionPackages;
    using Model;
    using ModuleSettings;
    using ObjectModel;
    using Operations;
    using Progress;
    using Project;
    using Project.Operations;
    using ProjectScope;
    using Provider;
    using RemoteAccess.ViewModel;
    using ScanCertificate;
    using Tags;
    using UndoRedo;
    using ViewModels;
    using WorkInProgress;
    using System;
    using Universal;
    using Universal.Collections;
    using Universal.Interfaces;
    using Universal.Mvvm;
    using Universal.Types;
    using TimeZone = Device.TimeZone;
    using Commissioning;
    using SelectedTreeItemViewModelCollectionProvider = Selsatia.Sollemex.Core.Common.SelectedTreeItemViewModelCollectionProvider;
    using ISelectedTreeItemViewModelCollectionProvider = Selsatia.Sollemex.Core.Contracts.ISelectedTreeItemViewModelCollectionProvider;
    using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;

    /// <summary>
    /// Containes the Sollemex.Core.Autofac registration
    /// </summary>
    /// <seealso cref="Autofac.Module" />
    public partial class CoreModuleRegistry : Module
    {
        /// <summary>
        /// Adds every common registration to the supplied builder and returns nothing. When one
        /// service type is registered more than once below, Autofac makes the last registration the
        /// default for a single resolve, so reordering those calls changes behaviour. Lines without
        /// SingleInstance fall back to Autofac's instance-per-dependency lifetime.
        /// </summary>
        private static void LoadCommonTypes(ContainerBuilder containerBuilder)
        {
            // An open generic registration: asking for INotifyTaskCompletion of some T makes
            // Autofac close NotifyTaskCompletion over that same T, so one line covers every result
            // type.
            containerBuilder.RegisterGeneric(typeof(NotifyTaskCompletion<>)).As(typeof(INotifyTaskCompletion<>));

            // No service type is given, so the collection is resolved only by its concrete generic
            // type. UsingConstructor with no argument types makes Autofac pick the parameterless
            // constructor even when other constructors could be satisfied.
            containerBuilder.RegisterGeneric(typeof(SelsatiaObservableCollection<>)).UsingConstructor();
            containerBuilder.RegisterGeneric(typeof(CollectionQuery<>)).As(typeof(ICollectionQuery<>));

            // A single shared factory, so every drag-and-drop consumer gets the same instance for
            // the container's lifetime.
            containerBuilder.RegisterType<TransferObjectFactory>().As<ITransferObjectFactory>().SingleInstance();

            // The type name is qualified because Progress is also an imported namespace here, and
            // the bare name would refer to that namespace.
            containerBuilder.RegisterType<Progress.Progress>().As<Universal.Interfaces.Progress.IProgress>();

            containerBuilder.RegisterType<StreamService>().As<IStreamService>();
            containerBuilder.RegisterType<StreamWrapper>().As<Contracts.IStream>();

            // Repository creation is funnelled through one shared factory instance rather than a
            // new one per consumer.
            containerBuilder.RegisterType<RepositoryFactory>().As<IRepositoryFactory>().SingleInstance();

            containerBuilder.RegisterType<TimeZoneProvider>().As<Contracts.ITimeZoneProvider>().SingleInstance();
            // TimeZone binds through the file's alias to Device.TimeZone, not System.TimeZone,
            // which the System import would otherwise also bring in. Each resolve yields a fresh
            // time zone object, while its provider above is shared.
            containerBuilder.RegisterType<TimeZone>().As<Contracts.Device.ITimeZone>();


            // The settings model factory is shared, but the repository below is built anew on
            // every resolve.
            containerBuilder.RegisterType<ProjectSettingModelFactory>().As<IApplicationSettingsModelFactory<IApplicationSettingsModel>>().SingleInstance();
            // WithParameter supplies a fixed value for the constructor parameter named settingsId,
            // so the container never tries to resolve that argument from its registrations.
            containerBuilder.RegisterType<ApplicationSettingsRepository<IApplicationSettingsModel>>()
                            .WithParameter("settingsId", string.Empty)
                            .As<IApplicationSettingsRepository<IApplicationSettingsModel>>();
            containerBuilder.RegisterType<SystemSettingDependencyParser>().As<ISystemSettingDependencyParser>();
            containerBuilder.RegisterType<SystemSettingDependencyService>().As<ISystemSettingDependencyService>();

            // Both the installer information model and its view model are singletons, so every
            // consumer reads and edits the same installer data; only the serializer is created per
            // use.
            containerBuilder.RegisterType<InstallerInformationModel>().As<IInstallerInformationModel>()
                            .SingleInstance();
            containerBuilder.RegisterType<InstallerInformationModelSerializer>().As<IInstallerInformationModelSerializer>();
            containerBuilder.RegisterType<InstallerInformationViewModel>().As<IInstallerInformationViewModel>()
                            .SingleInstance();

            containerBuilder.RegisterType<SaveIpOperation>().As<ISaveIpOperation>();

            // Each WithMetadata call fills one property of ParserMetaData, Category and then
            // Model. Consumers that resolve IEntityParser together with its metadata can pick the
            // parser for a given entity type without constructing the others.
            containerBuilder.RegisterType<ApplicationParser>().As<IEntityParser>()
                            .WithMetadata<ParserMetaData>(
                                m => m.For(s => s.Category, EntityType.Application))
                            .WithMetadata<ParserMetaData>(
                                m => m.For(s => s.Model, typeof(ApplicationModel)));

            containerBuilder.RegisterType<HttpClient>().As<Contracts.Http.IHttpClient>();
            containerBuilder.RegisterType<Universal.Http.HttpHelper>().As<Universal.Http.IHttpHelper>();

            containerBuilder.RegisterType<Disposer>().As<IDisposer>();
            containerBuilder.RegisterType<WeakCollectionChangeHandler>().As<IWeakCollectionChangeHandler>();

            containerBuilder.RegisterType<DispatcherTimerWrapper>().As<IDispatcherTimerWrapper>();

            containerBuilder.RegisterType<GenericFactory>().As<IGenericFactory>();

            #region RemoteAccess

            // The remote access client, synchronizer and task service are created per dependency,
            // so two consumers do not share a client unless one passes it to the other.
            containerBuilder.RegisterType<GdsClient>().As<IGdsApi>();
            containerBuilder.RegisterType<GdsApiSynchronizer>().As<IGdsApiSynchronizer>();
            containerBuilder.RegisterType<GdsApiSynchronizerTaskService>().As<IGdsApiSynchronizerTaskService>();

            // One registration exposes the tile under two service types; each resolve still
            // produces a separate instance because the lifetime is per dependency.
            containerBuilder.RegisterType<RemoteAccessTileViewModel>().As<IRemoteAccessTileViewModel>()
                            .As<IQuickNavigationItemViewModel>();

            #endregion

            // Three validators are registered for the same service through lambdas, so resolving
            // an enumerable of IDeviceCapabilityValidator returns all three, and a single resolve
            // returns the last one. This one reads the Gds version and applies a predicate: for
            // version 2.5, Major is 2 and the check passes; for 3.0 it fails.
            containerBuilder.Register(ctx => new ComponentDeviceCapabilityValidator(pvm => pvm.Gds.Version,
                version => version.Major <= 2, true)).As<IDeviceCapabilityValidator>();

            // Same validator type, but compared against a fixed Version of 1.0 for the GdsApi
            // component instead of a predicate.
            containerBuilder.Register(ctx => new ComponentDeviceCapabilityValidator(pvm => pvm.GdsApi.Version, new Version(1, 0), true))
                            .As<IDeviceCapabilityValidator>();

            // The null-conditional access makes the selector yield null when LogicEngine is absent
            // instead of throwing; the last constructor argument differs from the other two
            // validators.
            containerBuilder.Register(ctx => new ComponentDeviceCapabilityValidator(pvm => pvm.LogicEngine?.Version, new Version(1, 0), false)).As<IDeviceCapabilityValidator>();

            containerBuilder.RegisterType<ComponentVersionsWrapper>().As<IComponentVersions>();

            // Two closed registrations of the same generic dictionary, one per tag enum, so each
            // tag kind resolves its own dictionary.
            containerBuilder.RegisterType<TagDictionary<SystemTypeEnum>>().As<ITagDictionary<SystemTypeEnum>>();
            containerBuilder.RegisterType<TagDictionary<ApplicationType>>().As<ITagDictionary<ApplicationType>>();
            containerBuilder.RegisterType<TagFactory>().As<ITagFactory>();

            containerBuilder.RegisterType<DeviceDataStorageService>()
                            .As<IDeviceDataStorageService>();
            containerBuilder.RegisterType<DeviceDataStorageInfoXmlParser>()
                .As<IDeviceDataStorageInfoXmlParser>();
            containerBuilder.RegisterType<TimerWrapper>().As<Universal.Interfaces.ITimer>();

            containerBuilder.RegisterType<ServiceViewModel>().As<IServiceViewModel>();
            // Undo stack parsing joins the same IEntityParser set as the application parser, told
            // apart by its Category and Model metadata.
            containerBuilder.RegisterType<UndoRedoModelParser>().As<IEntityParser>()
                            .WithMetadata<ParserMetaData>(
                                m => m.For(s => s.Category, EntityType.UndoStack))
                            .WithMetadata<ParserMetaData>(
                                m => m.For(em => em.Model, typeof(UndoRedoModel)));

            // Two resolvers share the breadcrumb service; with an enumerable resolve both are
            // offered, and a single resolve yields the static view resolver registered second.
            containerBuilder.RegisterType<SettingsPageNameResolver>()
                            .As<IBreadCrumbNameResolver>();
            containerBuilder
                .RegisterType<StaticViewNameResolver>()
                .As<IBreadCrumbNameResolver>();
            containerBuilder.RegisterType<StaticBreadCrumbName>().As<IBreadCrumbName>();

            // PreserveExistingDefaults keeps any IModelCreator registered earlier in the container
            // as the default, so this shared creator then only appears in enumerable resolves.
            containerBuilder.RegisterType<ModelCreator>().As<IModelCreator>().SingleInstance().PreserveExistingDefaults();
            containerBuilder.RegisterType<ModelXmlFactory>().As<IModelXmlFactory>();
            containerBuilder.RegisterType<ProjectScopeRelationObserver>().As<IProjectScopeRelationObserver>().SingleInstance();
            containerBuilder.RegisterType<SubDeviceSynchronizationOperation>().As<ISubDeviceSynchronizationOperation>();
            containerBuilder.RegisterType<DeviceAllDataPointsProvider>().As<IDeviceAllDataPointsProvider>();
            containerBuilder.RegisterType<ClearUndoStackOperation>().As<IClearUndoStackOperation>();
            // ExternallyOwned stops the container from disposing the composite when its scope
            // ends, so whoever resolves it is responsible for cleanup.
            containerBuilder.RegisterType<CommissioningPlugInComposite>().As<ICommissioningPlugInComposite>().ExternallyOwned();
            containerBuilder.RegisterType<Core.Interfaces.UploadProgressEventArgs>().As<Contracts.IUploadProgressEventArgs>();
            containerBuilder.RegisterType<SelsatiaObservableCollectionFactory>().As<ISelsatiaObservableCollectionFactory>();
            // The assignment context is a singleton, so state set by one consumer is visible to
            // all others in the same container.
            containerBuilder.RegisterType<DeviceAssignmentContext>().As<IDeviceAssignmentContext>().SingleInstance();

            containerBuilder.RegisterType<ProgressAggregator>()
                .As<Universal.Interfaces.Progress.IProgressAggregator>();

            containerBuilder.RegisterType<ProgressFactory>()
                .As<Universal.Interfaces.Progress.IProgressFactory>();

            containerBuilder.RegisterType<LogicalNamePatcher>()
                .As<ILogicalNamePatcher>();

            containerBuilder.RegisterType<MoveRequestExecuter>().As<Interfaces.Model.IMoveRequestExecuter>();

            containerBuilder.RegisterType<ZoneModel>()
                            .As<IZoneModel>();

            // The activation status class is exposed under the shell service contract and shared
            // across the container.
            containerBuilder.RegisterType<CommonFunctionsActivationStatus>().As<IShellService>().SingleInstance();
            containerBuilder.RegisterType<AsynchronousWorker>().As<IAsynchronousWorker>();
            containerBuilder.RegisterType<XmlInterpreter>().As<IXmlInterpreter>();
            containerBuilder.RegisterType<WorkInProgressService>().As<IWorkInProgressService>();

            containerBuilder.RegisterType<DeviceVersionValidator>().As<IDeviceVersionValidator>();

            containerBuilder.RegisterType<ObvobexConfigurationValidator>().As<IObvobexConfigurationValidator>();

            containerBuilder.RegisterType<ObvobexStartUpProject>().As<IObvobexStartUpProject>();

            containerBuilder.RegisterType<ChangeLogModelCollectionProvider>().As<IChangeLogModelCollectionProvider>().SingleInstance();

            containerBuilder.RegisterType<ServiceEntryPointModel>().As<IServiceEntryPoint>();

            containerBuilder.RegisterType<ViewSettingsRepository>().As<IViewSettingsRepository>()
                .SingleInstance();
            containerBuilder.RegisterType<MessageServiceViewModel>().As<IMessageServiceViewModel>().SingleInstance();
            containerBuilder.RegisterType<DataPointTileModel>().As<IDataPointTileModel>();

            // Open generic mappings: each closed ICollectionObserver or IViewModelCollection
            // request is built from the matching closed implementation.
            containerBuilder.RegisterGeneric(typeof(Contracts.CollectionObserver<,>)).As(
                typeof(Universal.Interfaces.Helper.ICollectionObserver<,>));
            containerBuilder.RegisterGeneric(typeof(Contracts.ViewModelCollection<,>)).As(
                typeof(IViewModelCollection<>));
            // Two closed observers are also registered under the non-generic ICollectionObserver,
            // so an enumerable resolve of that interface yields one for devices and one for change
            // log items.
            containerBuilder.RegisterType<Contracts.CollectionObserver<IPhysicalDeviceModel, Contracts.Device.ViewModel.IDeviceViewModel>>().As<Universal.Interfaces.Helper.ICollectionObserver>();
            containerBuilder.RegisterType<Contracts.CollectionObserver<IChangeLogItemModel, Contracts.ChangeLog.IChangeLogItemViewModel>>().As<Universal.Interfaces.Helper.ICollectionObserver>();

            // OnActivating runs once the provider is constructed and before it is handed out. It
            // resolves Autofac's generated factory delegate and calls it with the provider's
            // SelectedItems collection, creating an emitter bound to that collection. Because the
            // provider is a singleton, this runs once per container, not on every resolve.
            containerBuilder.RegisterType<SelectedTreeItemViewModelCollectionProvider>()
                            .As<ISelectedTreeItemViewModelCollectionProvider>().SingleInstance()
                            .OnActivating(
                                args =>
                                    args.Context
                                        .Resolve<Func<IObservableCollection<IViewModel>, IAttachIsSelectedEmitter>>()(
                                            args.Instance.SelectedItems));

            containerBuilder.RegisterType<CoreCommissioningPlugIn>().As<ICommissioningPlugIn>();

            containerBuilder.RegisterType<FullQualifiedLocalizedNameFactory>().As<IFullQualifiedNameFactory>();

            // These loaders and the name observer have no service type, so only code that asks for
            // the concrete class can obtain them.
            containerBuilder.RegisterType<LocalizationLoader>();
            containerBuilder.RegisterType<KnxDataPointDisplayNameLoader>();
            containerBuilder.RegisterType<LocalizationOriginsLoader>();
            containerBuilder.RegisterType<EntityNameObserver>();

            containerBuilder.RegisterType<EntityLocalizerFactory>().As<IEntityLocalizerFactory>();

            containerBuilder.RegisterType<MoveValidator>().As<IMoveValidator>().SingleInstance();
            containerBuilder.RegisterType<IpConfiguration>().As<IIpConfiguration>();

            #region Associations

            // Each association model is bound to the association contract closed over its own
            // model type, so a request for one model kind never receives another.
            containerBuilder.RegisterType<DeviceAssociationModel>()
                            .As<IAssociationModel<IPhysicalDeviceModel>>();
            containerBuilder.RegisterType<ComponentAssociationModel>()
                            .As<IAssociationModel<IComponentModel>>();
            containerBuilder.RegisterType<SubComponentAssociationModel>()
                            .As<IAssociationModel<ISubComponentModel>>();
            containerBuilder.RegisterType<AlarmComponentAssociationModel>()
                            .As<IAssociationModel<IAlarmComponentModel>>();

            #endregion
            containerBuilder.RegisterType<ServiceEntryPointModelParser>().As<IEntityParser>().WithMetadata<ParserMetaData>(m => m.For(s => s.Category, EntityType.ServiceDocument)).WithMetadata<ParserMetaData>(m => m.For(s => s.Model, typeof(ServiceEntryPointModel)));
            // FileParser is registered twice with the same File category; the Model metadata is
            // the only difference, FileModel here and LicenseModel next, so metadata-based lookup
            // must check Model to tell them apart.
            containerBuilder.RegisterType<FileParser>().As<IEntityParser>().WithMetadata<ParserMetaData>(m => m.For(s => s.Category, EntityType.File)).WithMetadata<ParserMetaData>(m => m.For(s => s.Model, typeof(FileModel)));
            containerBuilder.RegisterType<FileParser>().As<IEntityParser>().WithMetadata<ParserMetaData>(m => m.For(s => s.Category, EntityType.File)).WithMetadata<ParserMetaData>(m => m.For(s => s.Model, typeof(LicenseModel)));
            // A single registration serves both file contracts, each resolve giving a new model.
            containerBuilder.RegisterType<FileModel>().As<IFileModel>().As<IServiceObject>();
            containerBuilder.RegisterType<LicenseModelFactory>().As<ILicenseModelFactory>();
            // Keyed under the integer 1 and not registered as plain ILicenseModelParser, so it is
            // reachable only through a keyed lookup with that key.
            containerBuilder.RegisterType<LicenseModelParserV1>().Keyed<ILicenseModelParser>(1);
            containerBuilder.RegisterType<LicenseParserVersionProvider>().As<ILicenseParserVersionProvider>();
            containerBuilder.RegisterType<LicenseParserFactory>().As<ILicenseParserFactory>();
            containerBuilder.RegisterType<LicenseInformationResult>().As<ILicenseInformationResult>();

            containerBuilder.RegisterType<ExtensionPackageMetaInformationProvider>()
                .As<IExtensionPackageMetaInformationProvider>();
            
            // Undo and redo state lives in one shared operation object; the order of
            // SingleInstance and As in the chain makes no difference.
            containerBuilder.RegisterType<UndoRedoOperation>().SingleInstance().As<IUndoRedoOperation>();
            containerBuilder.RegisterType<ProjectOperationsHandler>().As<IInternalProjectOperationsHandler>();
            containerBuilder.RegisterType<ProjectMetadataOperations>().As<IProjectOperations>();
            // The project list of the service, registered once as a single collection.
            containerBuilder.RegisterType<Project.Managment.ProjectService>().As<IProjectService>().SingleInstance();
            containerBuilder.RegisterType<Project.Merge.ProjectUserDataEntityMerger>().As<Contracts.Projects.Merge.IProjectUserDataEntityMerger>();
            containerBuilder.RegisterType<Device.UserDataRepository>().As<Contracts.Device.IUserDataRepository>();
            
            // One shared repository instance serves all consumers for the container's lifetime.
            containerBuilder.RegisterType<InternalModelIoCRepository>().As<IInternalModelIoCRepository>().SingleInstance(); 

            containerBuilder.RegisterType<ModelDuplicator>().As<IModelDuplicator>();

            // The current project observer is shared so all consumers see the same current
            // project.
            containerBuilder.RegisterType<CurrentProjectObserver>().As<ICurrentProjectObserver>().SingleInstance();
            containerBuilder.RegisterType<AssociationObserver<bool>>().As<IAssociationObserver<bool>>();
            containerBuilder
                .RegisterType<LocalizedResourcePathProvider>()
                .As<ILocalizedResourcePathProvider>();
            // Scan session settings and the scan session service are both singletons, so the
            // service and any other consumer read the same settings instance.
            containerBuilder.RegisterType<ScanSessionSetting>().As<IScanSessionSetting>().SingleInstance();

            containerBuilder.RegisterType<ScanSessionService>().As<IScanSessionService>().SingleInstance();
        }
    }
}

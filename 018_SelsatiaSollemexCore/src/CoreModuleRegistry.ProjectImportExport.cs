/*
 * Registers the project import and export services with an Autofac container builder, together
 * with their helpers: the upgrade handlers, project data completers, smart index sorting,
 * re-encryption, function collision handling and entry tools. LoadProjectImportExportTypes only
 * writes registrations into the builder it receives and then passes the same builder to
 * LoadSensibleDataEraserTypes, so it must run before the container is built. Three families are
 * keyed: the upgrade handlers and collision handlers by integer, and the completers by
 * CompletionStages, so consumers pick one by key instead of taking a single default. Apart from
 * two SingleInstance registrations, every type gets Autofac's default lifetime of a new instance
 * per dependency.
 */
using System.Collections.Generic;
using Autofac;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Import;
using Selsatia.Sollemex.Core.Contracts.Projects.Export;
using Selsatia.Sollemex.Core.Contracts.Validation;
using static Selsatia.Sollemex.Core.DeviceDataStorage.ImportedProject;
using Selsatia.Sollemex.Core.Export;
using Selsatia.Sollemex.Core.Import;
using Selsatia.Sollemex.Core.Import.GdsProjectDataCompleter;
using Selsatia.Sollemex.Core.Import.GdsProjectDataCompleter.Function;
using Selsatia.Sollemex.Core.Import.GdsProjectDataCompleter.Function.DeviceRepositoryPatcher;
using Selsatia.Sollemex.Core.Import.GdsProjectDataCompleter.ObvobexSystemData;
using Selsatia.Sollemex.Core.Import.GdsProjectDataCompleter.Location;
using Selsatia.Sollemex.Core.Import.GdsProjectDataCompleter.SmartIndex;
using Selsatia.Sollemex.Core.Import.GdsProjectDataCompleter.Users;
using Selsatia.Sollemex.Core.Import.Tools;
using Selsatia.Sollemex.Core.Interfaces;
using Selsatia.Sollemex.Core.Interfaces.Import;
using Selsatia.Sollemex.Core.Interfaces.Import.GdsProjectDataCompleter.Function;
using Selsatia.Sollemex.Core.Interfaces.Import.GdsProjectDataCompleter.SmartIndex;
using Selsatia.Sollemex.Core.Interfaces.Import.Tools;
using Selsatia.Sollemex.Core.Security;
using Selsatia.Sollemex.Core.Validation;

namespace Selsatia.Sollemex.Core
{
    /// <summary>
    /// Registry used to register all defined coreModules in Core in autofac.
    /// </summary>
    public partial class CoreModuleRegistry : Module
    {
        
        /// <summary>
        /// Loads all import and export types for the core module.
        /// </summary>
        /// <param name="containerBuilder">The Autofac container builder to register the types.</param>
        private static void LoadProjectImportExportTypes(ContainerBuilder containerBuilder)
        {
            // Export
            containerBuilder.RegisterType<ProjectMetadataExportService>().As<IProjectExportService>();
            // Without a lifetime call, the container creates a new ProjectExportHandler for each
            // consumer, so the export service and any other caller never share one handler
            // instance.
            containerBuilder.RegisterType<ProjectExportHandler>().As<IInternalProjectExportHandler>();

            // Import
            containerBuilder.RegisterType<ProjectMetadataImportService>().As<IProjectImportService>();
            containerBuilder.RegisterType<ProjectImportHandler>().As<IInternalProjectImportHandler>();

            containerBuilder.RegisterType<ImportedProjectFactory>().As<IImportedProjectFactory>();
            
            containerBuilder.RegisterType<XmlEntryFactory>().As<IXmlEntryFactory>();

            // MajorChange Services
            containerBuilder.RegisterType<MajorChangeService>().As<IMajorChangeService>();

            // MajorChange Handlers
            containerBuilder.RegisterType<MajorChangeHandler1To2>()
                .Keyed<IMajorChangeHandler>(1);
            containerBuilder.RegisterType<MajorChangeHandler2To3>()
                .Keyed<IMajorChangeHandler>(2);
            containerBuilder.RegisterType<MajorChangeHandler3To4>()
                .Keyed<IMajorChangeHandler>(3);
            containerBuilder.RegisterType<MajorChangeHandler4To5>()
                .Keyed<IMajorChangeHandler>(4);
            containerBuilder.RegisterType<MajorChangeHandler5To6>()
                .Keyed<IMajorChangeHandler>(5);
            containerBuilder.RegisterType<MajorChangeHandler6To7>()
                .Keyed<IMajorChangeHandler>(6);
            containerBuilder.RegisterType<MajorChangeHandler7To8>()
                .Keyed<IMajorChangeHandler>(7);
            containerBuilder.RegisterType<MajorChangeHandler8To9>()
                .Keyed<IMajorChangeHandler>(8);
            // Key 9 is followed directly by key 30, so no handler is registered for keys 10
            // through 29. ResolveKeyed with such a key throws ComponentNotRegisteredException, and
            // IIndex.TryGetValue returns false.
            containerBuilder.RegisterType<MajorChangeHandler9To30>()
                .Keyed<IMajorChangeHandler>(9);
            containerBuilder.RegisterType<MajorChangeHandler30To31>()
                .Keyed<IMajorChangeHandler>(30);
            containerBuilder.RegisterType<MajorChangeHandler31To32>()
                .Keyed<IMajorChangeHandler>(31);
            containerBuilder.RegisterType<MajorChangeHandler32To33>()
                .Keyed<IMajorChangeHandler>(32);
            containerBuilder.RegisterType<MajorChangeHandler33To34>()
                .Keyed<IMajorChangeHandler>(33);

            containerBuilder.RegisterType<MajorChangeHandler34To35>()
                .Keyed<IMajorChangeHandler>(34);

            containerBuilder.RegisterType<MajorChangeHandler35To36>()
                .Keyed<IMajorChangeHandler>(35);
            // The nested cleanup types of MajorChangeHandler35To36 are registered under their
            // nested interfaces. This lets any constructor that requests those interfaces be
            // resolved; without these lines, resolving such a constructor would fail when the
            // container builds the object.
            containerBuilder.RegisterType<MajorChangeHandler35To36.ReleasedChannelCleanup>()
                .As<MajorChangeHandler35To36.IReleasedChannelsCleanup>();
            containerBuilder.RegisterType<MajorChangeHandler35To36.ReleasedChannelCleanup.Cleaner>()
                .As<MajorChangeHandler35To36.ReleasedChannelCleanup.ICleaner>();
            containerBuilder.RegisterType<MajorChangeHandler35To36.ReleasedChannelCleanup.ReleasableEntriesProvider>()
                .As<MajorChangeHandler35To36.IReleasableEntriesProvider>();
            // Keys 36 and 37 continue the sequence after 35, making 37 the highest integer key
            // registered for IMajorChangeHandler in this method.
            containerBuilder.RegisterType<MajorChangeHandler36To37>().Keyed<IMajorChangeHandler>(36);
            containerBuilder.RegisterType<MajorChangeHandler37To38>().Keyed<IMajorChangeHandler>(37);
            containerBuilder.RegisterType<PortalPasswordReEncrypter>().As<IPortalPasswordReEncrypter>();
            containerBuilder.RegisterType<SdaCredentialsReEncrypter>().As<ISdaCredentialsReEncrypter>();
            // The result type is resolved per dependency, so every handler or service that asks
            // for IModuleMajorChangeHandlerResult receives its own empty instance rather than a
            // shared one.
            containerBuilder.RegisterType<ModuleMajorChangeHandlerResult>().As<IModuleMajorChangeHandlerResult>();

            // public service for export and import
            containerBuilder.RegisterType<DataExportService>().As<IDataExportService>();
            containerBuilder.RegisterType<DataImportService>().As<IDataImportService>();

            // Project Data Completer
            containerBuilder.RegisterType<ProjectDataCompleterService>().As<IProjectDataCompleterService>();

            // Six completers are keyed by CompletionStages in this method: SmartIndex, User, Sda,
            // Location and ChannelConnector here, and Function further down. Each stage value maps
            // to exactly one completer, and resolving an unkeyed IProjectDataCompleter finds none
            // of them.
            containerBuilder.RegisterType<SmartIndexCompleterService>()
                            .Keyed<IProjectDataCompleter>(CompletionStages.SmartIndex);

            containerBuilder.RegisterType<UserCompleterService>().Keyed<IProjectDataCompleter>(CompletionStages.User);

            containerBuilder.RegisterType<ObvobexSystemDataCompleter>()
                            .Keyed<IProjectDataCompleter>(CompletionStages.Sda);
            // Unlike the completers, the patcher is an ordinary interface registration, so it is
            // injected directly wherever IObvobexSystemDataPatcher is requested.
            containerBuilder.RegisterType<ObvobexSystemDataPatcher>().As<IObvobexSystemDataPatcher>();

            containerBuilder.RegisterType<MovedLocationsCompleterService>()
                            .Keyed<IProjectDataCompleter>(CompletionStages.Location);
            
            containerBuilder.RegisterType<Selsatia.Sollemex.Core.Import.GdsProjectDataCompleter.ChannelConnectorCompleterService>()
                            .Keyed<IProjectDataCompleter>(CompletionStages.ChannelConnector);

            // SingleInstance makes one PatchResultBag for the whole container, and every component
            // resolving IPatchResultBag shares it. Results added during one resolve stay visible
            // to later ones.
            containerBuilder.RegisterType<PatchResultBag>().As<IPatchResultBag>().SingleInstance();

            #region SmartIndex

            containerBuilder.RegisterType<LocationFetcher>().As<ILocationFetcher>();
            containerBuilder.RegisterType<LocationRelocateService>().As<ILocationRelocateService>();
            containerBuilder.RegisterType<MovedLocationsFetcher>().As<IMovedLocationsFetcher>();

            containerBuilder.RegisterType<MinSmartIndexResolver>().As<IMinSmartIndexResolver>();
            containerBuilder.RegisterType<SmartIndexCompleter>().As<ISmartIndexCompleter>();
            containerBuilder.RegisterType<MergeActionHandler>().As<IMergeActionHandler>();
            containerBuilder.RegisterType<AssocCleaner>().As<IAssocCleaner>();
            // Two different types named AssociationService, each with an IAssociationService
            // interface, live in namespaces that are both imported here. The full names keep this
            // SmartIndex pair apart from the Tools pair registered later.
            containerBuilder
                .RegisterType<Selsatia.Sollemex.Core.Import.GdsProjectDataCompleter.SmartIndex.AssociationService>()
                .As<Selsatia.Sollemex.Core.Import.GdsProjectDataCompleter.SmartIndex.IAssociationService>();

            containerBuilder.RegisterType<SortedEntryFactory>().As<ISortedEntryFactory>();
            containerBuilder.RegisterType<SortedAssociationFactory>().As<ISortedAssociationFactory>();
            containerBuilder.RegisterType<SortableAppItemsRetriever>().As<ISortableAppItemsRetriever>();
            containerBuilder.RegisterType<Selsatia.Sollemex.Core.Import.GdsProjectDataCompleter.SmartIndex.SortingStatusService>()
                .As<ISortingStatusService>();
            // The collision patcher and change detector are types nested in SortingStatusService.
            // They are registered under their nested interfaces so that requests for those
            // interfaces resolve.
            containerBuilder.RegisterType<Selsatia.Sollemex.Core.Import.GdsProjectDataCompleter.SmartIndex.SortingStatusService.SmartIndexCollisionPatcher>()
                .As<Selsatia.Sollemex.Core.Import.GdsProjectDataCompleter.SmartIndex.SortingStatusService.ISmartIndexCollisionPatcher>();
            containerBuilder.RegisterType<Selsatia.Sollemex.Core.Import.GdsProjectDataCompleter.SmartIndex.SortingStatusService.SortingChangeDetector>()
                .As<Selsatia.Sollemex.Core.Import.GdsProjectDataCompleter.SmartIndex.SortingStatusService.ISortingChangeDetector>();

            // SortingStatus is created per dependency, while ImportContext on the next line is a
            // container-wide singleton. Every consumer therefore shares one IImportContext but
            // gets its own ISortingStatus.
            containerBuilder.RegisterType<SortingStatus>().As<ISortingStatus>();
            containerBuilder.RegisterType<ImportContext>().As<IImportContext>().SingleInstance();

            #endregion

            containerBuilder.RegisterType<ImportEncryptionService>().As<IImportEncryptionService>();

            #region ReEncryption

            // Three implementations share the IReEncryptionService service. Requesting
            // IEnumerable<IReEncryptionService> yields all three in registration order, while a
            // single IReEncryptionService resolves to the last one registered,
            // SnapshotReEncryption.
            containerBuilder.RegisterType<BinaryFileReEncryption>().As<IReEncryptionService>();
            containerBuilder.RegisterType<PortalPasswordReEncryption>().As<IReEncryptionService>();
            containerBuilder.RegisterType<SnapshotReEncryption>().As<IReEncryptionService>();

            #endregion

            #region FunctionCompleter

            // The Function stage completer is keyed like the other completers above, giving the
            // sixth CompletionStages entry.
            containerBuilder.RegisterType<FunctionCompleterService>()
                            .Keyed<IProjectDataCompleter>(CompletionStages.Function);

            // Collision handlers use their own integer keys, 1 for LocationDeletedHandler and 2
            // for ChannelAlreadyInUseHandler. These are separate from the IMajorChangeHandler
            // keys, even though both families start at 1.
            containerBuilder.RegisterType<Selsatia.Sollemex.Core.Import.GdsProjectDataCompleter.Function.DeviceRepositoryPatcher.LocationDeletedHandler>()
                            .Keyed<ICollisionHandler>(1);
            containerBuilder.RegisterType<Selsatia.Sollemex.Core.Import.GdsProjectDataCompleter.Function.ChannelAlreadyInUseHandler>()
                            .Keyed<ICollisionHandler>(2);

            containerBuilder.RegisterType<NewFunctionLocationFinder>().As<INewFunctionLocationFinder>();
            containerBuilder.RegisterType<Selsatia.Sollemex.Core.Import.GdsProjectDataCompleter.Function.ChannelAlreadyInUseDetector>().As<IChannelAlreadyInUseDetector>();
            // Only the factory answers requests for ICollisionDetector. The detector itself,
            // registered on the line above, is reachable only through
            // IChannelAlreadyInUseDetector.
            containerBuilder.RegisterType<ChannelAlreadyInUseDetectorFactory>().As<ICollisionDetector>();

            containerBuilder.RegisterType<Selsatia.Sollemex.Core.Import.GdsProjectDataCompleter.Function.CollisionResolver>()
                            .As<ICollisionResolver>();
            // The conflict service and channel mover are nested in CollisionResolver and are
            // registered under its nested interfaces, with full names so that the nested types
            // resolve unambiguously.
            containerBuilder.RegisterType<Selsatia.Sollemex.Core.Import.GdsProjectDataCompleter.Function.CollisionResolver.CollisionConflictService>()
                            .As<Selsatia.Sollemex.Core.Import.GdsProjectDataCompleter.Function.CollisionResolver.ICollisionConflictService>();
            containerBuilder.RegisterType<Selsatia.Sollemex.Core.Import.GdsProjectDataCompleter.Function.CollisionResolver.ChannelMover>()
                            .As<Selsatia.Sollemex.Core.Import.GdsProjectDataCompleter.Function.CollisionResolver.IChannelMover>();
            containerBuilder.RegisterType<MoveChannelService>()
                            .As<IMoveChannelService>();

            containerBuilder.RegisterType<EntityRetriever>().As<IEntityRetriever>();
            containerBuilder.RegisterType<MergeEntityRetriever>().As<IMergeEntityRetriever>();
            // EntityMergeActionService is exposed under IEntityRetrieverService rather than an
            // interface of its own name. Anything requesting IEntityRetrieverService receives this
            // merge-action implementation.
            containerBuilder.RegisterType<EntityMergeActionService>().As<IEntityRetrieverService>();

            // Because IList<IEntry> is registered explicitly, constructors requesting
            // IList<IEntry> receive a fresh adapter instance rather than a plain list.
            containerBuilder.RegisterType<EntityMergeActionServiceToListAdapter>().As<IList<IEntry>>();

            containerBuilder.RegisterType<MoveDataPointService>().As<IMoveDatapointService>();

            containerBuilder.RegisterType<AssociationEntryPatcher>().As<IAssociationEntryPatcher>();
            containerBuilder.RegisterType<FreeChannelEntryFinder>().As<IFreeChannelEntryFinder>();
            containerBuilder.RegisterType<MoveEntryService>().As<IMoveEntryService>();

            #endregion

            #region Tools

            containerBuilder.RegisterType<AssociationEntryFactory>().As<IAssociationEntryFactory>();

            containerBuilder.RegisterType<EntityRetrieverFactory>().As<IEntityRetrieverFactory>();

            containerBuilder.RegisterType<MajorChangeHandlerPackageService>()
                            .As<IMajorChangeHandlerPackageService>();
            containerBuilder.RegisterType<MajorChangeHandlerFirmwareService>()
                            .As<IMajorChangeHandlerFirmwareService>();
            // This is the Tools AssociationService, which is distinct from the SmartIndex type
            // registered earlier. The full names bind each class to the interface from its own
            // namespace.
            containerBuilder.RegisterType<Selsatia.Sollemex.Core.Import.Tools.AssociationService>()
                            .As<Selsatia.Sollemex.Core.Interfaces.Import.Tools.IAssociationService>();
            containerBuilder.RegisterType<AssociationQuery>().As<IAssociationQuery>();
            // Entry-like types such as AssocEntry, XmlEntry and BinEntry are resolved per
            // dependency, so each consumer gets a new object and no entry state passes between
            // them through the container.
            containerBuilder.RegisterType<AssocEntry>().As<IAssocEntry>();

            containerBuilder.RegisterType<EntryService>().As<IEntryService>();
            containerBuilder.RegisterType<EntryQuery>().As<IEntryQuery>();

            containerBuilder.RegisterType<ImportEntryFactory>().As<IImportEntryFactory>();
            containerBuilder.RegisterType<XmlEntry>().As<IXmlEntry>();
            containerBuilder.RegisterType<BinEntry>().As<IBinEntry>();

            #endregion

            #region Sensible Data Eraser

            // The same builder is passed on, so the eraser registrations join this container.
            // Because they are added last, any service registered again there becomes the default
            // for single resolution over an earlier registration here.
            LoadSensibleDataEraserTypes(containerBuilder);

            #endregion
        }
    }
}

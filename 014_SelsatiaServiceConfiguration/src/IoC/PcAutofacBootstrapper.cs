/*
 * Adds the platform-specific Autofac registrations through the base bootstrapper's
 * RegisterPlatformSpecificTypes hook. It registers a change-event request parser factory, the
 * SQLite data context factory, a decorated data context pool, the keyed request handlers and the
 * association document parser. The parser factory lambda resolves ILinkEndFactory and
 * IEntityKeyFactory from the container, so those services must be registered in the same container
 * or resolving the parser fails.
 */
using Autofac;
using Selsatia.BaseSystem.Dto.Association;
using Selsatia.Service.Configuration.Data.DataContext;
using Selsatia.Service.Configuration.Data.DataContext.Pool;
using Selsatia.Service.Configuration.Data.Key;
using Selsatia.Service.Configuration.Dto.Association;
using Selsatia.Service.Configuration.Handler;
using Selsatia.Service.Configuration.Handler.Association;
using Selsatia.Service.Configuration.Handler.Batch;
using Selsatia.Service.Configuration.Handler.ChangesEvent.Parameter;
using Selsatia.Service.Configuration.Handler.ClearUndoStack;
using Selsatia.Service.Configuration.Handler.CollectionInfo;
using Selsatia.Service.Configuration.Handler.Data;
using Selsatia.Service.Configuration.Handler.Export;
using Selsatia.Service.Configuration.Handler.Import;
using Selsatia.Service.Configuration.Handler.Move;

namespace Selsatia.Service.Configuration.IoC
{
    public class PcAutofacBootstrapper : AutofacBootstrapper
    {
        public PcAutofacBootstrapper(ContainerBuilder containerBuilder, IIocBootstrapperConfiguration configuration)
            : base(containerBuilder, configuration)
        { }

        /// <summary>
        /// Each service is registered only once in this method, so the order of these calls does
        /// not decide which registration Autofac treats as the default.
        /// </summary>
        protected override void RegisterPlatformSpecificTypes()
        {
            this.RegisterRequestParsers();
            this.RegisterDataContextFactory();
            this.RegisterDataContextPool();
            this.RegisterHandlers();
            this.RegisterGeneralTypes();
        }

        private void RegisterRequestParsers()
        {
            // SingleInstance means one parser factory is shared for the container's lifetime.
            this.ContainerBuilder.Register(c => new ChangesEventRequestParserFactory())
                .As<IChangesEventRequestParserFactory>().SingleInstance();
        }

        private void RegisterGeneralTypes()
        {
            // The lambda runs on the first resolve, pulling both dependencies from the container
            // at that moment; the resulting parser is then shared as a singleton.
            this.ContainerBuilder.Register(ctx => new AssociationDocumentParser(ctx.Resolve<ILinkEndFactory>(), ctx.Resolve<IEntityKeyFactory>())).As<IAssociationDocumentParser>().SingleInstance();
        }

        private void RegisterHandlers()
        {
            // Each handler is keyed by a Handlers value so a caller can pick one with
            // ResolveKeyed<IHandler>(key); no lifetime is set, so Autofac builds a new handler for
            // every resolve.
            this.ContainerBuilder.RegisterType<EntityMoveHandler>().Keyed<IHandler>(Handlers.Move);
            this.ContainerBuilder.RegisterType<DataHandler>().Keyed<IHandler>(Handlers.Data);
            this.ContainerBuilder.RegisterType<AssociationHandler>().Keyed<IHandler>(Handlers.Association);
            this.ContainerBuilder.RegisterType<AssociationCollectionHandler>().Keyed<IHandler>(Handlers.AssociationCollection);
            this.ContainerBuilder.RegisterType<RootDocumentHandler>().Keyed<IHandler>(Handlers.RootDocument);
            this.ContainerBuilder.RegisterType<EntityExportHandler>().Keyed<IHandler>(Handlers.EntityExportOperation);
            this.ContainerBuilder.RegisterType<EntityImportHandler>().Keyed<IHandler>(Handlers.EntityImportOperation);
            this.ContainerBuilder.RegisterType<ConfigurationServiceTestHandler>().Keyed<IHandler>(Handlers.TestOperation);
            this.ContainerBuilder.RegisterType<ConfigurationServiceResetHandler>().Keyed<IHandler>(Handlers.ResetOperation);
            this.ContainerBuilder.RegisterType<BatchHandler>().Keyed<IHandler>(Handlers.Batch);
            this.ContainerBuilder.RegisterType<FileHandler>().Keyed<IHandler>(Handlers.File);
            this.ContainerBuilder.RegisterType<CollectionInfoHandler>().Keyed<IHandler>(Handlers.CollectionInfo);
            this.ContainerBuilder.RegisterType<ClearUndoStackHandler>().Keyed<IHandler>(Handlers.ClearUndoStack);
        }

        private void RegisterDataContextPool()
        {
            // The inner pool is only reachable under the name "undoredo", so ordinary consumers
            // never get it undecorated.
            this.ContainerBuilder.RegisterType<UndoRedoSwitchDataContextPool>().Named<IDataContextPool>("undoredo").SingleInstance();
            // Wraps the "undoredo" pool in DataContextPool and exposes that as the default
            // IDataContextPool, so Resolve<IDataContextPool> yields
            // DataContextPool(UndoRedoSwitchDataContextPool); both live as singletons.
            this.ContainerBuilder
                .RegisterDecorator<IDataContextPool>((ctx, inner) => new DataContextPool(inner), "undoredo")
                .As<IDataContextPool>().SingleInstance();
        }

        private void RegisterDataContextFactory()
        {
            // One SqliteDataContextFactory instance serves every consumer of IDataContextFactory.
            this.ContainerBuilder.RegisterType<SqliteDataContextFactory>().As<IDataContextFactory>().SingleInstance();
        }
    }
}

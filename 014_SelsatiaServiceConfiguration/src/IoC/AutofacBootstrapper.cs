/*
 * Wires the configuration service's components into an Autofac ContainerBuilder. Initialize adds
 * the shared registrations first. It then calls the private Register helpers and the abstract
 * RegisterPlatformSpecificTypes hook in a fixed order. Autofac makes the last registration for a
 * service its default, so anything registered later in that sequence overrides earlier entries for
 * the same interface. Configuration values reach constructors in two ways: as parameters captured
 * when Initialize runs, or inside lambdas that read them at resolve time. The class only fills the
 * builder it was given and never calls Build.
 */
using System;
using System.Collections.Generic;

using Autofac;

using Selsatia.BaseSystem.Data;
using Selsatia.BaseSystem.Data.Document;
using Selsatia.Service.Configuration.Constraint.V2;
using Selsatia.Service.Configuration.Controller;
using Selsatia.Service.Configuration.Data;
using Selsatia.Service.Configuration.Data.Association;
using Selsatia.Service.Configuration.Data.Factory;
using Selsatia.Service.Configuration.Data.Filter;
using Selsatia.Service.Configuration.Data.Key;
using Selsatia.Service.Configuration.Data.Query;
using Selsatia.Service.Configuration.Data.Query.Repository;
using Selsatia.Service.Configuration.Data.Respository;
using Selsatia.Service.Configuration.DataModel;
using Selsatia.Service.Configuration.DataObject;
using Selsatia.Service.Configuration.DataObject.Factory;
using Selsatia.Service.Configuration.Database;
using Selsatia.Service.Configuration.Dto.Association;
using Selsatia.Service.Configuration.EntityContainer;
using Selsatia.Service.Configuration.EntityContainer.Batch;
using Selsatia.Service.Configuration.Event.Args;
using Selsatia.Service.Configuration.Event.Collector;
using Selsatia.Service.Configuration.Event.Extended;
using Selsatia.Service.Configuration.Handler;
using Selsatia.Service.Configuration.Handler.ChangesEvent.DateOrderedList;
using Selsatia.Service.Configuration.Resources;
using Selsatia.Service.Configuration.Routing;
using Selsatia.Service.Configuration.Routing.Router;
using Selsatia.Service.Configuration.Xml.Parser;

namespace Selsatia.Service.Configuration.IoC
{
	public abstract class AutofacBootstrapper : IIocBootstrapper
	{
		/// <summary>
		/// Exposed to subclasses so RegisterPlatformSpecificTypes can add to the same builder that
		/// Initialize fills.
		/// </summary>
		protected readonly ContainerBuilder ContainerBuilder;
		/// <summary>
		/// Supplies the database path, SQLite sync and journal modes, chunking flag and relative
		/// service URL used by the registrations below.
		/// </summary>
		protected readonly IIocBootstrapperConfiguration Configuration;

		public AutofacBootstrapper(ContainerBuilder containerBuilder, IIocBootstrapperConfiguration configuration)
		{
			ContainerBuilder = containerBuilder;
			Configuration = configuration;
		}

		/// <summary>
		/// Called from Initialize after the database bootstrapper and before the document parsers,
		/// constraints, batching, data model and move services. Registrations in those later steps
		/// therefore win over platform ones for the same service.
		/// </summary>
		protected abstract void RegisterPlatformSpecificTypes();

		/// <summary>
		/// Types registered here without SingleInstance use Autofac's default lifetime, so each
		/// resolution creates a new instance.
		/// </summary>
		public void Initialize()
		{
			ContainerBuilder
					.RegisterType<DataModelFactory>()
					.As<IDataModelFactory>()
					.SingleInstance();
			// The TypedParameter fills the controller's bool constructor parameter with
			// SendHttpChunked, read once when Initialize runs. A new controller is created per
			// resolution.
			ContainerBuilder
					.RegisterType<global::Selsatia.Service.Configuration.Controller.Controller>()
					.WithParameter(new TypedParameter(typeof(bool), Configuration.SendHttpChunked))
					.As<IController>();
			ContainerBuilder
					.RegisterType<ControllerFactory>()
					.As<IControllerFactory>()
					.SingleInstance();
			ContainerBuilder
					.RegisterType<ContentFilterProvider>()
					.As<IContentFilterProvider>()
					.SingleInstance();
			ContainerBuilder
					.RegisterType<XmlTemplateProvider>()
					.As<ITemplateProvider>()
					.SingleInstance();
			ContainerBuilder
					.RegisterType<EventFactory<IEventCollection>>()
					.As<IEventFactory<IEventCollection>>()
					.SingleInstance();
			// EventCollection is registered twice as separate registrations. A component asking
			// for IEventCollection and one asking for IEventCollector therefore each receive their
			// own new instance, not a shared one.
			ContainerBuilder
					.RegisterType<EventCollection>()
					.As<IEventCollection>();
			ContainerBuilder
					.RegisterType<EventCollection>()
					.As<IEventCollector>();
			// The lambda reads DatabaseFilePath when the validator is resolved, not when
			// Initialize runs, and builds a new validator each time.
			ContainerBuilder
					.Register(ctx => new DbVersionValidator(Configuration.DatabaseFilePath))
					.As<IDbVersionValidator>();

			ContainerBuilder
					.RegisterType<Assembler.ChangeEvent.ChangesEventDocumentSerializer>()
					.As<Assembler.ChangeEvent.IChangesEventDocumentSerializer>()
					.SingleInstance();
			ContainerBuilder
					.RegisterType<Assembler.ChangeEvent.ChangesEventDocumentFactory>()
					.As<Assembler.ChangeEvent.IChangesEventDocumentFactory>()
					.SingleInstance();
			ContainerBuilder
					.RegisterType<RoutingTable<Handler.IHandler>>()
					.As<IRoutingTable<Handler.IHandler>>()
					.SingleInstance();
			ContainerBuilder
					.RegisterType<Router<Handler.IHandler>>()
					.As<IRouter<Handler.IHandler>>()
					.SingleInstance();

			// The same serializer type is registered again further down with the service URL
			// parameter. Being later, that registration is what resolving IAtomLinkSerializer
			// returns.
			ContainerBuilder
					.RegisterType<Assembler.Link.Atom10LinkSerializer>()
					.As<Assembler.Link.IAtomLinkSerializer>()
					.SingleInstance();
			ContainerBuilder
					.RegisterType<Assembler.Atom10Serializer>()
					.As<Assembler.IAtomSerializer>()
					.SingleInstance();
			ContainerBuilder
					.RegisterType<AtomDtoFactory>()
					.As<IDtoFactory>()
					.SingleInstance();

			// Created once, on first resolution, from the database path and the SQLite synchronous
			// and journal modes in the configuration.
			ContainerBuilder
					.Register(ctx => new SqliteConnectionFactory(Configuration.DatabaseFilePath, Configuration.SyncMode, Configuration.JournalMode))
					.As<IDbConnectionFactory>()
					.SingleInstance();
			// Registered after the singleton above, so this per-resolution serializer is the
			// default for IAtomLinkSerializer. It is built with the relative service URL as its
			// string parameter.
			ContainerBuilder
					.RegisterType<Assembler.Link.Atom10LinkSerializer>()
					.WithParameter(new TypedParameter(typeof(string), Configuration.ConfigurationServiceRelativeUrl))
					.As<Assembler.Link.IAtomLinkSerializer>();
			ContainerBuilder
					.RegisterType<BaseSystem.Atom.Parser.AtomEntryHelper>()
					.As<BaseSystem.Atom.Parser.IAtomEntryHelper>();
			ContainerBuilder
					.RegisterType<BaseSystem.Atom.Parser.AtomFeedParser>()
					.As<BaseSystem.Atom.Parser.IAtomFeedParser>();
			ContainerBuilder
					.RegisterType<BaseSystem.Atom.Atom10Entry>()
					.As<BaseSystem.Atom.IAtomEntry>();
			ContainerBuilder
					.RegisterType<BaseSystem.Atom.AtomFeed>()
					.As<BaseSystem.Atom.IAtomFeed>();
			ContainerBuilder
					.RegisterType<SqliteCommandFactory>()
					.As<IDbCommandFactory>()
					.SingleInstance();

			ContainerBuilder
					.RegisterType<RepositoryFactory>()
					.As<IRepositoryFactory>()
					.SingleInstance();

			// Registered under their concrete types only, so they are injected by class; each
			// single instance is shared by every QueryBuilder of the matching type below.
			ContainerBuilder.RegisterType<EntityColumnProvider>().SingleInstance();
			ContainerBuilder.RegisterType<AssociationColumnProvider>().SingleInstance();
			ContainerBuilder.RegisterType<QueryBuilder<EntityColumnProvider>>()
			                .As<BaseSystem.Data.Queryable.IQueryBuilder<EntityColumnProvider>>();
			ContainerBuilder.RegisterType<QueryBuilder<AssociationColumnProvider>>()
			                .As<BaseSystem.Data.Queryable.IQueryBuilder<AssociationColumnProvider>>();

			// NamedParameter binds by constructor parameter name, so the main entity table name
			// reaches only a parameter called tableName.
			ContainerBuilder.RegisterType<EntityQueryableRepository>()
			                .WithParameter(new NamedParameter("tableName", SqliteSqlDefinitions.MainEntityTableName))
			                .As<BaseSystem.Data.Queryable.IQueryableRepository<XmlEntity>>();
			ContainerBuilder.RegisterType<FileEntityQueryableRepository>()
			                .WithParameter(new NamedParameter("tableName", SqliteSqlDefinitions.MainEntityTableName))
			                .As<BaseSystem.Data.Queryable.IQueryableRepository<BaseSystem.Data.File.IFileEntity>>();
			// Receives two table names: the association table as tableName and the main entity
			// table as entityTableName.
			ContainerBuilder.RegisterType<AssociationQueryableRepository>()
			                .WithParameter(new NamedParameter("tableName",
			                                                  SqliteSqlDefinitions.MainEntityAssociationTableName))
			                .WithParameter(new NamedParameter("entityTableName", SqliteSqlDefinitions.MainEntityTableName))
			                .As<BaseSystem.Data.Association.IQueryableAssociationRepository>();

			ContainerBuilder.RegisterType<Service.Data.DocumentPersistence>()
			                .As<Service.Data.IDocumentPersistence>();
			ContainerBuilder.RegisterType<Service.Data.FilePersistence>()
			                .As<Service.Data.IFilePersistence>();
			ContainerBuilder.RegisterType<Service.Data.AssociationPersistence>()
			                .As<Service.Data.IAssociationPersistence>();

			ContainerBuilder.RegisterType<EntityKeyFactory>()
			                .As<IEntityKeyFactory>();

			ContainerBuilder
					.RegisterType<LinkFactory>()
					.As<BaseSystem.Dto.Association.ILinkFactory>()
					.SingleInstance();
			ContainerBuilder
					.RegisterType<LinkEndFactory>()
					.As<BaseSystem.Dto.Association.ILinkEndFactory>()
					.SingleInstance();

			ContainerBuilder.RegisterType<SharpCompressEntityContainer>()
			                .As<IEntityContainer>();
			ContainerBuilder.RegisterType<EntryFactory>()
			                .As<IEntryFactory>();

			// The filter receives this two-item list as its IEnumerable<string> constructor
			// argument. The list is created once in Initialize and, with SingleInstance, kept for
			// the container's lifetime.
			ContainerBuilder.RegisterType<Service.Export.ExportCollectionFilter>()
			                .WithParameter(
			                               new TypedParameter(typeof(IEnumerable<string>), new List<string>
			                                                                               {
				                                                                               "ur",
				                                                                               "cl"
			                                                                               })).As<Service.Export.
					IExportCollectionFilter>()
			                .SingleInstance();
			ContainerBuilder.RegisterType<Service.Export.EntityExportService>()
			                .As<Service.Export.IEntityExportService>();

			ContainerBuilder.RegisterType<Service.Import.EntityContainerImportProcessor>()
			                .As<Service.Import.IEntityContainerImportProcessor>();

			// The reader's bool constructor parameter is fixed to false for every resolution.
			ContainerBuilder.RegisterType<SharpCompressEntityContainerReader>()
			                .WithParameter(new TypedParameter(typeof(bool), false))
			                .As<IEntityContainerReader>();

			// Keyed instead of As, so it resolves only through the EntityImporters.Download key,
			// not as a plain IEntityImportService.
			ContainerBuilder.RegisterType<Service.Import.EntityImportService>()
							.Keyed<Service.Import.IEntityImportService>(EntityImporters.Download);

			// Each resolution yields a new BufferFile named from a fresh GUID plus .gproj, so two
			// consumers never get the same file name.
			ContainerBuilder
					.Register(ctx =>
					          new BaseSystem.IO.BufferFile($"{Guid.NewGuid()}.gproj"));
			ContainerBuilder.RegisterType<FileBufferDataObjectWrapper>();
			// Named so the IDataObject registration below can reach the unwrapped adapter, while a
			// plain IDataObject resolves to the wrapper.
			ContainerBuilder.RegisterType<EntityExportAdapterDataObject>()
							.Named<IDataObject>("exportdataobject");
			// Resolving IDataObject first resolves the named export adapter, forwarding any caller
			// parameters p. It then resolves a FileBufferDataObjectWrapper with that adapter as
			// its IDataObject argument, and the caller receives the wrapper.
			ContainerBuilder.Register((ctx, p) =>
							ctx.Resolve<FileBufferDataObjectWrapper>(
								new TypedParameter(
									typeof(IDataObject),
									ctx.ResolveNamed<IDataObject>("exportdataobject", p))))
							.As<IDataObject>();

			ContainerBuilder.RegisterType<DateOrderedList<Service.ChangesEvent.EventBufferItem>>()
							.As<IDateOrderedList<Service.ChangesEvent.EventBufferItem>>();
			// new TimeSpan(0, 0, 0, 60) is days, hours, minutes and seconds, so the buffer gets a
			// 60-second span.
			ContainerBuilder.RegisterType<Service.ChangesEvent.EventBuffer>()
			                .WithParameter(new TypedParameter(typeof(TimeSpan), new TimeSpan(0, 0, 0, 60)))
			                .As<Service.ChangesEvent.IEventBuffer>();

			RegisterDatabaseBootstrapper();
			RegisterPlatformSpecificTypes();
			RegisterDocumentParsers();
			RegisterConstraints();
			RegisterBatching();
			RegisterDataModelService();
			RegisterEntityMoveService();

			// Runs last, after every other registration helper.
			RegisterHandlerInvoker();
		}

		private void RegisterEntityMoveService()
		{
			ContainerBuilder.RegisterType<Service.Move.XmlEntityMoveService>()
			                .As<Service.Move.IEntityMoveService>().SingleInstance();
		}

		private void RegisterDataModelService()
		{
			// Builds a three-layer chain: the real service under the name DataModelServiceImpl, a
			// caching decorator around it, then an outer proxy.
			ContainerBuilder.RegisterType<Service.DataModel.DataModelService>()
							.Named<Service.DataModel.IDataModelService>("DataModelServiceImpl")
							.SingleInstance();
			// Wraps the DataModelServiceImpl instance. Because this is one SingleInstance
			// registration, resolving IDataModelCache returns the same cache object that the proxy
			// below wraps under DataModelServiceCache.
			ContainerBuilder.RegisterDecorator<Service.DataModel.IDataModelService>((ctx, inner) =>
						new Service.DataModel.DataModelCacheDecorator(inner), "DataModelServiceImpl")
							.As<Service.DataModel.IDataModelCache>()
							.Named<Service.DataModel.IDataModelService>("DataModelServiceCache")
							.SingleInstance();
			// Outermost layer: resolving IDataModelService returns this proxy, built from the data
			// model factory and the cache decorator as its inner service.
			ContainerBuilder.RegisterDecorator<Service.DataModel.IDataModelService>((ctx, inner) =>
						new Service.DataModel.BuiltInDataModelServiceProxy(
							ctx.Resolve<IDataModelFactory>(), inner), "DataModelServiceCache")
							.As<Service.DataModel.IDataModelService>()
							.SingleInstance();
		}

		private void RegisterHandlerInvoker()
		{
			ContainerBuilder
					.RegisterType<HandlerInvoker>()
					.As<IHandlerInvoker>();
		}

		private void RegisterBatching()
		{
			ContainerBuilder.RegisterType<Service.Batch.BatchOperationFactory>()
			                .As<Service.Batch.IBatchOperationFactory>()
			                .SingleInstance();

			// Each operation is both named and a plain IBatchOperation, and SingleInstance makes
			// the name lookup and an IEnumerable<IBatchOperation> share one object. A plain
			// IBatchOperation resolves to the last one registered,
			// DataModelCacheInsertProjectBatchOperation.
			ContainerBuilder.RegisterType<Service.Batch.Operations.DocumentBatchOperation>()
			                .Named<Service.Batch.IBatchOperation>("document")
			                .As<Service.Batch.IBatchOperation>()
			                .SingleInstance();

			ContainerBuilder.RegisterType<Service.Batch.Operations.FileBatchOperation>()
			                .Named<Service.Batch.IBatchOperation>("file")
			                .As<Service.Batch.IBatchOperation>()
			                .SingleInstance();

			ContainerBuilder.RegisterType<Service.Batch.Operations.AssociationBatchOperation>()
			                .Named<Service.Batch.IBatchOperation>("association")
			                .As<Service.Batch.IBatchOperation>()
			                .SingleInstance();

			ContainerBuilder.RegisterType<Service.Batch.Operations.HideDeleteBatchOperation>()
			                .Named<Service.Batch.IBatchOperation>("HideDeleteBatchOperation")
			                .As<Service.Batch.IBatchOperation>()
			                .SingleInstance();

			ContainerBuilder.RegisterType<Service.Batch.Operations.DataModelCacheInsertProjectBatchOperation>()
			                .Named<Service.Batch.IBatchOperation>("DataModelCacheInsertProjectBatchOperation")
			                .As<Service.Batch.IBatchOperation>()
			                .SingleInstance();

			// The factory resolves the operation registered under the name it is given, e.g.
			// "document" or "HideDeleteBatchOperation".
			ContainerBuilder.Register<Func<string, Service.Batch.IBatchOperation>>(
				ctx =>
				{
					// The ctx given to a registration lambda is valid only during that resolution.
					// The returned function therefore captures the resolved IComponentContext
					// instead.
					var context = ctx.Resolve<IComponentContext>();
					return name => context.ResolveNamed<Service.Batch.IBatchOperation>(name);
				});

			ContainerBuilder.RegisterType<Service.Batch.BatchService>()
			                .As<Service.Batch.IBatchService>();

			ContainerBuilder.RegisterType<EntityContainer.Batch.AtomBatchEntityContainerReader>()
			                .As<EntityContainer.Batch.IBatchEntityContainerReader>();

			ContainerBuilder.RegisterType<Xml.Atom.Parser.AtomBatchEntryParser>()
			                .As<BaseSystem.Atom.Parser.IAtomEntryParser>();
			// IAtomFeedParser is also registered earlier in Initialize; this later registration
			// becomes its default.
			ContainerBuilder.RegisterType<BaseSystem.Atom.Parser.AtomFeedParser>()
			                .As<BaseSystem.Atom.Parser.IAtomFeedParser>();
			ContainerBuilder.RegisterType<Xml.Atom.AtomBatchEntry>()
			                .As<Xml.Atom.IAtomBatchEntry>();
			ContainerBuilder.RegisterType<Xml.Atom.AtomBatchFeed>()
			                .As<Xml.Atom.IAtomBatchFeed>();
		}

		private void RegisterConstraints()
		{
			// Both collection ids map to a ConstraintRunner around UniqueEntityNameConstraint. A
			// repeated key in this initializer would throw ArgumentException when the method runs.
			var constraintMap = new Dictionary<string, IDocumentConstraint>
			                    {
				                    {
					                    Definitions.ProjectEntityCollectionUid,
					                    new ConstraintRunner(new UniqueEntityNameConstraint())
				                    },
				                    {
					                    Definitions.GroupCollectionUid,
					                    new ConstraintRunner(new UniqueEntityNameConstraint())
				                    },
			                    };
			
			// The lambda returns the captured dictionary, so every resolution gets the same map
			// and the same runner objects even without SingleInstance.
			ContainerBuilder.Register<IDictionary<string,IDocumentConstraint>>(ctx => constraintMap);
		}

		private void RegisterDocumentParsers()
		{
			// The runner is built once, on first resolution, with four parsers in this order and
			// the generic parser last.
			ContainerBuilder
					.Register(ctx =>
					          new DocumentParserRunner(
						          new DeviceDocumentParser(),
						          new UserGroupDocumentParser(),
						          new TypedElementDocumentParser(),
						          new GenericDocumentParser()
					          ))
					.As<IDocumentParser>()
					.SingleInstance();
		}

		private void RegisterDatabaseBootstrapper()
		{
			// Each resolution builds a bootstrapper from the database path and whatever
			// IDbVersionValidator the container resolves to.
			ContainerBuilder.Register(ctx => new SqliteBootstrapper(Configuration.DatabaseFilePath,
			                                                        ctx.Resolve<IDbVersionValidator>()))
			                .As<IDatabaseBootstrapper>();
		}
	}
}

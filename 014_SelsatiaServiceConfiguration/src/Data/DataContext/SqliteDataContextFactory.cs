/*
 * Builds SQLite data contexts in two variants, each on its own freshly created connection. The
 * undo variant puts an undo repository and a trigger factory on that connection into an undo stack
 * for one project. That stack's change infos pass through a filter chain and an event converter.
 * The plain variant passes no undo stack. DisposeContext reverses creation by disposing the
 * context, then closing and disposing its connection.
 */
namespace Selsatia.Service.Configuration.Data.DataContext
{
    using System;
    using System.Diagnostics.CodeAnalysis;

    using BaseSystem.Data;
    using BaseSystem.Dto.Association;
    using BaseSystem.Url;

    using Database.Trigger.Factory;

    using DataModel;

    using Event.Collector;

    using Model;

    using Filter;

    using global::Selsatia.Service.Configuration.Data.Key;
    using global::Selsatia.Service.Configuration.Filter;
    using global::Selsatia.Service.Configuration.Service.DataModel;
    using Undo;
    using Undo.Converter;
    using Undo.Filter;

    using Respository;

    public class SqliteDataContextFactory : IDataContextFactory
    {
        private readonly IContentFilterProvider contentFilterProvider;

        private readonly IRepositoryFactory repositoryFactory;

        private readonly IEntityKeyFactory entityKeyFactory;

        private readonly IDbConnectionFactory connectionFactory;

        private readonly IDataModelService dataModelService;

        /// <summary>
        /// Used only to build the undo redo event converter, so contexts without undo never touch
        /// it.
        /// </summary>
        private ILinkFactory linkFactory;

        public SqliteDataContextFactory(IDbConnectionFactory connectionFactory, IDataModelService dataModelService, IContentFilterProvider contentFilterProvider, IRepositoryFactory repositoryFactory, IEntityKeyFactory entityKeyFactory, ILinkFactory linkFactory)
        {
            this.contentFilterProvider = contentFilterProvider;
            this.repositoryFactory = repositoryFactory;
            this.entityKeyFactory = entityKeyFactory;
            this.linkFactory = linkFactory;
            this.connectionFactory = connectionFactory;
            this.dataModelService = dataModelService;
        }

        [SuppressMessage("ReSharper", "UseObjectOrCollectionInitializer")]
        public IDataContext CreateWithUndo(EntityKey projectId, IEventCollector eventCollector = null)
        {
            // From here on the returned context owns this connection, and DisposeContext is where
            // it is released.
            var connection = this.connectionFactory.Create();
            try
            {
                var triggerFactory = new SqliteDbTriggerFactory(connection);

                var repositoryBuilder = new UndoRepositoryBuilder(connection);
                repositoryBuilder.WithTriggerFactory(triggerFactory);
                var repository = repositoryBuilder.Build();

                // Change infos go through this chain before conversion; it currently holds one
                // filter, and further filters would go in this initializer.
                var filterChain = new FilterChain<IChangeInfo>
                    {
                        new RemoveUpdateChangeInfoOfMovedChildrenFilter()
                    };
                // The stack is addressed under a url built from projects, the project key value
                // and undostack. It shares the context's connection through the undo repository.
                var undoStack = new UndoStack(
                    new RestUri("projects", UriKind.Relative).AppendId(projectId.Value).Append("undostack"),
                    projectId,
                    repository,
                    new FilterChangeInfoConverter(new UndoRedoEventConverter(this.linkFactory), filterChain),
                    this.entityKeyFactory,
                    eventCollector);

                var dataContext = new SqliteDataContext(
                    connection,
                    this.dataModelService,
                    triggerFactory,
                    this.repositoryFactory,
                    this.entityKeyFactory,
                    undoStack,
                    eventCollector,
                    this.contentFilterProvider);
                return dataContext;
            }
            catch (Exception)
            {
                // If any construction step throws, the new connection would be left open with no
                // owner, so it is disposed before the exception is rethrown.
                connection.Dispose();
                throw;
            }
        }

        public IDataContext CreateWithoutUndo(IEventCollector eventCollector = null)
        {
            var connection = this.connectionFactory.Create();
            try
            {
                var triggerFactory = new SqliteDbTriggerFactory(connection);

                // With a null undo stack, calling StartNewUndoOperation on this context throws
                // NotSupportedException.
                var dataContext = new SqliteDataContext(
                    connection,
                    this.dataModelService,
                    triggerFactory,
                    this.repositoryFactory,
                    this.entityKeyFactory,
                    null,
                    eventCollector,
                    this.contentFilterProvider);
                return dataContext;
            }
            catch (Exception)
            {
                connection.Dispose();
                throw;
            }
        }

        /// <summary>
        /// Disposes the context.
        /// </summary>
        /// <param name="dataContext">The data context.</param>
        public void DisposeContext(IDataContext dataContext)
        {
            // The cast throws InvalidCastException for any context that is not a
            // SqliteDataContext.
            var sqliteDataContext = (SqliteDataContext)dataContext;
            // Disposing first rolls back any open transaction, which needs the connection still
            // open; closing the connection before this line would leave the ROLLBACK nothing to
            // run on.
            sqliteDataContext.Dispose();
            sqliteDataContext.Connection.Close();
            sqliteDataContext.Connection.Dispose();
        }
    }
}

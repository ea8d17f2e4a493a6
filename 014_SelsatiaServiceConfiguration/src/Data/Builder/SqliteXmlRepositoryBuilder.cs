using Selsatia.BaseSystem.Data;
using Selsatia.BaseSystem.Data.Document;
using Selsatia.BaseSystem.Data.Filter;
using Selsatia.Service.Configuration.Data.Undo;
using Selsatia.Service.Configuration.Xml.Parser;
using System;
using System.Collections.Generic;
using System.Data;

namespace Selsatia.Service.Configuration.Data.Builder
{
    /// <summary>
    /// Builds an instance of <see cref="SqliteXmlRepository"/>.
    /// </summary>
    public class SqliteXmlRepositoryBuilder : IXmlRepositoryBuilder
    {
        /// <summary>
        /// Fixed parser; this builder cannot replace it.
        /// </summary>
        private readonly IDocumentParser documentParser = new GenericDocumentParser();
        private readonly IDbConnection connection;

        /// <summary>
        /// The undo stack to use.
        /// </summary>
        private IUndoStack undoStack;

        private IUndoLogContext context;
        private IEnumerable<IXmlEntityContentFilter> filters;
        /// <summary>
        /// Together with collectionUid, this scopes the repository to one parent and collection;
        /// null means no scope is set.
        /// </summary>
        private EntityKey parentId;
        private string collectionUid;

        /// <summary>
        /// Initializes a new <see cref="SqliteXmlRepositoryBuilder"/> with the specified data connection.
        /// </summary>
        /// <param name="connection">The connection to use.</param>
        /// <exception cref="ArgumentNullException"><paramref name="connection"/> is <see langword="null"/>.</exception>
        public SqliteXmlRepositoryBuilder(IDbConnection connection)
        {
            if (connection == null)
            {
                throw new ArgumentNullException(nameof(connection));
            }

            this.connection = connection;
        }

        /// <summary>
        /// Returns this instance as a IXmlEntityRepository.
        /// </summary>
        public IXmlEntityRepository Object => Build();

        /// <inheritdoc/>
        public IXmlRepositoryBuilder WithParentId(EntityKey id)
        {
            parentId = id;
            return this;
        }

        /// <inheritdoc/>
        public IXmlRepositoryBuilder WithCollectionUid(string uid)
        {
            collectionUid = uid;
            return this;
        }

        /// <summary>
        /// Sets the filter that will be applied to the xml content of the data entries.
        /// </summary>
        /// <param name="newFilters">The filter to use</param>
        /// <returns>This for method chaining.</returns>
        public IXmlRepositoryBuilder WithFilter(IEnumerable<IXmlEntityContentFilter> newFilters)
        {
            filters = newFilters;
            return this;
        }

        /// <summary>
        /// Instructs the repository to use an undo stack
        /// </summary>
        /// <param name="newUndoStack">The undo stack to use.</param>
        /// <returns>This for method chaining.</returns>
        public IXmlRepositoryBuilder WithUndoStack(IUndoStack newUndoStack)
        {
            undoStack = newUndoStack;
            // Clears the other undo option so that only one wrapper kind applies.
            context = null;
            return this;
        }

        /// <inheritdoc />
        public IXmlRepositoryBuilder WithUndoStack(IUndoLogContext newContext)
        {
            undoStack = null;
            context = newContext;
            return this;
        }

        /// <summary>
        /// Builds and returns a <see cref="IXmlEntityRepository"/>.
        /// </summary>
        /// <returns>A <see cref="IXmlEntityRepository"/></returns>
        public IXmlEntityRepository Build()
        {
            var repository = new SqliteXmlRepository(connection, SqliteSqlDefinitions.MainEntityTableName, documentParser, collectionUid, parentId);

            if (filters != null)
            {
                // Filters are set before Create and before wrapping, because the wrappers do not
                // expose them.
                repository.Filters = filters;
            }

            // Called on every Build, before the undo wrapper is applied.
            repository.Create(false);

            if (undoStack != null)
            {
                return new UndoXmlRepository(repository, undoStack);
            }

            if (context != null)
            {
                return new UndoXmlRepository(repository, context);
            }

            // Without an undo option, the plain repository is returned and its writes cannot be
            // undone.
            return repository;
        }
    }
}

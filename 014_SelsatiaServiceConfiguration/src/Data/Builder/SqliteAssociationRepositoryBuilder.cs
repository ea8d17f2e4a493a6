/*
 * Assembles SQLite association repositories that read and write the main association and entity
 * tables over one connection, sharing a single SqliteCommandFactory. Callers configure the builder
 * with chained With calls and then call Build. The two WithUndoStack overloads overwrite each
 * other, so the last one called decides whether Build wraps the repository in an
 * UndoAssociationRepository with an undo stack or with an undo log context. When neither is set,
 * Build returns the bare repository.
 */
using Selsatia.BaseSystem.Data;
using Selsatia.BaseSystem.Data.Association;
using Selsatia.Service.Configuration.Data.Association;
using Selsatia.Service.Configuration.Data.Undo;
using System;
using System.Data;

namespace Selsatia.Service.Configuration.Data.Builder
{
    /// <summary>
    /// Builds an instance of <see cref="SqliteAssociationRepository"/>.
    /// </summary>
    public class SqliteAssociationRepositoryBuilder : IAssociationRepositoryBuilder
    {
        private readonly IDbConnection connection;
        private readonly IDbCommandFactory commandFactory = new SqliteCommandFactory();

        private IUndoStack undoStack;
        private IUndoLogContext context;
        /// <summary>
        /// This flag reaches only the unwrapped repository that Build returns; when an undo stack
        /// or context is set, the value is not passed on.
        /// </summary>
        private bool accessForEntitiesMarkedForUndo = false;

        /// <summary>
        /// Default ctor
        /// </summary>
        /// <param name="connection">the connection used to create the repository</param>
        public SqliteAssociationRepositoryBuilder(IDbConnection connection)
        {
            if (connection == null)
            {
                throw new ArgumentNullException(nameof(connection));
            }

            this.connection = connection;
        }

        /// <inheritdoc/>
        public IAssociationRepositoryBuilder WithAccessForEntitiesMArkedForUndo(bool value)
        {
            this.accessForEntitiesMarkedForUndo = value;
            return this;
        }

        /// <inheritdoc/>
        public IAssociationRepositoryBuilder WithUndoStack(IUndoStack theUndoStack)
        {
            undoStack = theUndoStack;
            context = null;
            return this;
        }

        /// <inheritdoc/>
        public IAssociationRepositoryBuilder WithUndoStack(IUndoLogContext theUndoLogContext)
        {
            undoStack = null;
            context = theUndoLogContext;
            return this;
        }

        /// <inheritdoc/>
        public IAssociationRepository Build()
        {
            // The undo stack is checked first, but each WithUndoStack overload nulls the other
            // field, so at most one of the two is set here.
            if (undoStack != null)
            {
                return new UndoAssociationRepository(new SqliteAssociationRepository(connection, SqliteSqlDefinitions.MainEntityAssociationTableName, SqliteSqlDefinitions.MainEntityTableName, commandFactory), undoStack);
            }

            if (context != null)
            {
                return new UndoAssociationRepository(new SqliteAssociationRepository(connection, SqliteSqlDefinitions.MainEntityAssociationTableName, SqliteSqlDefinitions.MainEntityTableName, commandFactory), context);
            }

            var defaultRepository = new SqliteAssociationRepository(connection, SqliteSqlDefinitions.MainEntityAssociationTableName, SqliteSqlDefinitions.MainEntityTableName, commandFactory);
            defaultRepository.AccessEntitiesMarkedForUndo = this.accessForEntitiesMarkedForUndo;
            return defaultRepository;
        }
    }
}

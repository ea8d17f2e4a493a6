using System;
using Selsatia.Service.Configuration.Service.Data;

namespace Selsatia.Service.Configuration.Data.Factory
{
    using System.Data;
    using System.Diagnostics.CodeAnalysis;

    using BaseSystem.Data.Association;
    using BaseSystem.Data.Document;
    using BaseSystem.Data.File;
    using BaseSystem.Data.Queryable;
    using BaseSystem.Url;

    using DataContext;

    using global::Selsatia.Service.Configuration.Data.Key;

    using Respository;

    /// <summary>
    /// Class RepositoryFactory.
    /// </summary>
    /// <seealso cref="Selsatia.Service.Configuration.Data.Respository.IRepositoryFactory" />
    public class RepositoryFactory : IRepositoryFactory
    {
        /// <summary>
        /// The repository creator
        /// </summary>
        private readonly Func<IDbConnection, IQueryableRepository<XmlEntity>> repositoryCreator;

        /// <summary>
        /// The association repository creator
        /// </summary>
        /// <value>The association repository.</value>
        private readonly Func<IDbConnection, IQueryableAssociationRepository> associationRepositoryCreator;

        /// <summary>
        /// The association persistence creator
        /// </summary>
        /// <value>The association persistence.</value>
        private readonly Func<IDataContext, IAssociationPersistence> associationPersistenceCreator;

        /// <summary>
        /// The entity persistence creator
        /// </summary>
        /// <value>The document persistence.</value>
        private readonly Func<IDataContext, string, IDocumentPersistence> entityPersistenceCreator;

        /// <summary>
        /// The file repository creator
        /// </summary>
        /// <value>The file persistence.</value>
        private readonly Func<IDbConnection, IQueryableRepository<IFileEntity>> queryableFileRepository;

        /// <summary>
        /// The file repository creator
        /// </summary>
        /// <value>The file persistence.</value>
        private readonly Func<IDataContext, IFilePersistence> filePersistenceCreator;

        /// <summary>
        /// Initializes a new instance of the <see cref="RepositoryFactory"/> class.
        /// </summary>
        /// <param name="repositoryCreator">The repository creator.</param>
        /// <param name="associationRepositoryCreator">The association repository creator.</param>
        /// <param name="associationPersistenceCreator">The association persistence creator.</param>
        /// <param name="entityPersistenceCreator">The document persistence creator.</param>
        /// <param name="queryableFileRepository">The file persistence creator.</param>
        /// <param name="filePersistenceCreator">The file persistence creator.</param>
        [SuppressMessage("ReSharper", "ConditionIsAlwaysTrueOrFalse")]
        public RepositoryFactory(
            Func<IDbConnection, IQueryableRepository<XmlEntity>> repositoryCreator,
            Func<IDbConnection, IQueryableAssociationRepository> associationRepositoryCreator,
            Func<IDataContext, IAssociationPersistence> associationPersistenceCreator,
            Func<IDataContext, string, IDocumentPersistence> entityPersistenceCreator,
            Func<IDbConnection, IQueryableRepository<IFileEntity>> queryableFileRepository,
            Func<IDataContext, IFilePersistence> filePersistenceCreator)
        {
            // The delegates are stored without null checks, so a missing creator only shows up as
            // a NullReferenceException when the matching Create method is first called.
            this.repositoryCreator = repositoryCreator;
            this.associationRepositoryCreator = associationRepositoryCreator;
            this.associationPersistenceCreator = associationPersistenceCreator;
            this.entityPersistenceCreator = entityPersistenceCreator;
            this.queryableFileRepository = queryableFileRepository;
            this.filePersistenceCreator = filePersistenceCreator;
        }

        /// <summary>
        /// Creates the queryable repository.
        /// </summary>
        /// <param name="connection">The connection.</param>
        /// <returns>IQueryableRepository.</returns>
        public IQueryableRepository<XmlEntity> CreateQueryableRepository(IDbConnection connection)
        {
            // Every call invokes the creator again, so each caller gets the repository the
            // delegate builds for this connection and nothing is cached here.
            return this.repositoryCreator(connection);
        }

        /// <summary>
        /// Creates the queryable file repository.
        /// </summary>
        /// <param name="connection">The connection.</param>
        /// <returns>IQueryableRepository&lt;IFileEntity&gt;.</returns>
        public IQueryableRepository<IFileEntity> CreateQueryableFileRepository(IDbConnection connection)
        {
            // The returned repository works on the connection passed in, so it shares that
            // connection's open transaction, if any.
            return this.queryableFileRepository(connection);
        }

        /// <summary>
        /// Creates the queryable association repository.
        /// </summary>
        /// <param name="connection">The connection.</param>
        /// <returns>IQueryableAssociationRepository.</returns>
        public IQueryableAssociationRepository CreateQueryableAssociationRepository(IDbConnection connection)
        {
            // The repository is bound to the given connection and should not outlive it.
            return this.associationRepositoryCreator(connection);
        }

        /// <summary>
        /// Creates the association persistence.
        /// </summary>
        /// <param name="dataContext">The data context.</param>
        /// <returns>IAssociationPersistence.</returns>
        public IAssociationPersistence CreateAssociationPersistence(IDataContext dataContext)
        {
            // Persistence objects take the whole data context rather than a connection, so they
            // see its undo stack and current transaction.
            return this.associationPersistenceCreator(dataContext);
        }

        /// <summary>
        /// Creates the document persistence.
        /// </summary>
        /// <param name="dataContext">The data context.</param>
        /// <param name="author">The author.</param>
        /// <returns>IDocumentPersistence.</returns>
        public IDocumentPersistence CreateDocumentPersistence(IDataContext dataContext, string author)
        {
            // The author is forwarded unchanged; the data context passes its current user name
            // here, which starts out as an empty string.
            return this.entityPersistenceCreator(dataContext, author);
        }

        /// <summary>
        /// Creates the file repository.
        /// </summary>
        /// <param name="dataContext">The data context.</param>
        /// <returns>IFilePersistence.</returns>
        public IFilePersistence CreateFileRepository(IDataContext dataContext)
        {
            // Despite its name, this creates a file persistence from the data context, not a
            // queryable repository.
            return this.filePersistenceCreator(dataContext);
        }
    }
}

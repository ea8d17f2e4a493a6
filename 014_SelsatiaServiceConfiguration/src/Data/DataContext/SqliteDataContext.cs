namespace Selsatia.Service.Configuration.Data.DataContext
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Data.SQLite;

    using BaseSystem.Data;
    using BaseSystem.Data.Association;
    using BaseSystem.Data.Document;
    using BaseSystem.Data.File;
    using BaseSystem.Data.Queryable;
    using BaseSystem.Data.Reconstruction;
    using BaseSystem.Rest;
    using BaseSystem.Url;

    using Builder;

    using ChangeLog;

    using Database.Trigger.Factory;

    using DataModel;

    using Event.Collector;

    using global::Selsatia.Service.Configuration.Data.Key;
    using global::Selsatia.Service.Configuration.Service.DataModel;
    using Model;

    using Respository;

    using Resources;

    using Service.Data;
    
    using Filter;

    using Undo;

    using Xml.Parser;

    /// <summary>
    /// The sqlite data context. This data context depends on a sqlite connection and 
    /// a data model to take care about connection, transaction handling, exception handling and 
    /// validation (do I access only valid collections).
    /// IMPORTANT: A data context instance (and all it's objects) are NOT THREAD-SAFE.
    ///            Never create multiple instances of the data or passoff the context to other threads.
    ///            Every request gets it's own (e.g. user IO interaction does not work here)!
    /// A data context has to be created with a connection, a data model service and a repository factory.
    /// So it's clear it's comparable with an Entity Framework DatabaseContext.
    /// </summary>
    public class SqliteDataContext : IDataContext, IModelFactory, IDisposable
    {
        private readonly IDataModelService dataModelService;

        private readonly IDbTriggerFactory triggerFactory;

        private readonly IRepositoryFactory repositoryFactory;

        private readonly IEntityKeyFactory entityKeyFactory;

        private readonly IContentFilterProvider contentFilterProvider;
        /// <summary>
        /// Lazy, so loading all association keys from the database happens on first use only and at
        /// most once per context.
        /// </summary>
        private readonly Lazy<IDictionary<string, IList<string>>> associationCache;
        private string userName = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="SqliteDataContext" /> class.
        /// Undo support is only available if an undo stack is given.
        /// </summary>
        /// <param name="connection">The connection.</param>
        /// <param name="dataModelService">The data model.</param>
        /// <param name="triggerFactory">The trigger factory.</param>
        /// <param name="repositoryFactory">The repository factory.</param>
        /// <param name="entityKeyFactory">The entity key factory.</param>
        /// <param name="undoStack">The undo stack.</param>
        /// <param name="eventCollector">The event collector.</param>
        /// <param name="contentFilterProvider">The content filter provider.</param>
        /// <exception cref="System.ArgumentNullException">connection
        /// or
        /// triggerFactory
        /// or
        /// repositoryFactory
        /// </exception>
        public SqliteDataContext(
            IDbConnection connection,
            IDataModelService dataModelService,
            IDbTriggerFactory triggerFactory,
            IRepositoryFactory repositoryFactory,
            IEntityKeyFactory entityKeyFactory,
            IUndoStack undoStack = null,
            IEventCollector eventCollector = null,
            IContentFilterProvider contentFilterProvider = null)
        {
            if (connection == null)
            {
                throw new ArgumentNullException("connection");
            }

            if (triggerFactory == null)
            {
                throw new ArgumentNullException("triggerFactory");
            }

            if (repositoryFactory == null)
            {
                throw new ArgumentNullException("repositoryFactory");
            }

            this.Connection = connection;
            this.dataModelService = dataModelService;
            this.triggerFactory = triggerFactory;
            this.repositoryFactory = repositoryFactory;
            this.entityKeyFactory = entityKeyFactory;
            this.contentFilterProvider = contentFilterProvider;
            this.UndoStack = undoStack;
            this.EventCollector = eventCollector;
            // The cache is built from the database on first access, so it reflects the state at
            // that moment plus the changes recorded through this context.
            this.associationCache = new Lazy<IDictionary<string, IList<string>>>(this.CreateAssociationCache);
        }

        public IUndoLogContext CurrentUndoContext { get; private set; }

        /// <summary>
        /// Gets or sets the user name.
        /// </summary>
        /// <value>The user name.</value>
        public string UserName
        {
            get
            {
                return userName;
            }

            set
            {
                userName = value;
            }
        }

        /// <summary>
        /// Gets the connection.
        /// </summary>
        /// <value>The connection.</value>
        public IDbConnection Connection { get; private set; }

        public IUndoStack UndoStack { get; private set; }

        public IEventCollector EventCollector { get; private set; }

        /// <summary>
        /// Gets the transaction.
        /// </summary>
        /// <value>The transaction.</value>
        public TransactionType? Transaction { get; private set; }

        /// <summary>
        /// Finds the XmlDocument repository.
        /// <para>
        /// The repository instance is created on every call.
        /// </para>
        /// </summary>
        /// <param name="url">The uri.</param>
        /// <returns>The XmlDocument repository.</returns>
        public IXmlEntityRepository FindXmlRepository(string url)
        {
            // Resolving the parent checks that the parent entities exist before any repository is
            // built, and throws ResourceNotFoundException otherwise.
            EntityKey parentId = this.GetParentEntityKey(url);

            IXmlRepositoryBuilder builder = new SqliteXmlRepositoryBuilder(this.Connection);
            builder.WithParentId(parentId);

            var collection = dataModelService.Get(url).GetCollection(url) as EntityCollection;
            if (collection == null)
            {
                throw new ResourceNotFoundException(url, "Addressed collection is not a valid entity collection in the data model");
            }

            builder.WithCollectionUid(collection.Uid);

            if (contentFilterProvider != null)
            {
                var contentFilters = contentFilterProvider.Get(collection.Uid);
                if (contentFilters != null)
                {
                    builder.WithFilter(contentFilters);
                }
            }

            // The change log collection never gets undo tracking, whether or not an undo operation
            // is running.
            if (CurrentUndoContext != null && !collection.Uid.Equals(Definitions.ChangeLogCollectionUid))
            {
                // An active undo operation takes precedence over the stack itself, so changes are
                // grouped into the current operation.
                builder.WithUndoStack(CurrentUndoContext);
            }
            else if(!collection.Uid.Equals(Definitions.ChangeLogCollectionUid))
            {
                // UndoStack may be null for contexts without undo, which passes null to the
                // builder.
                builder.WithUndoStack(UndoStack);
            }
            
            return builder.Object;
        }

        /// <summary>
        /// Finds the file repository.
        /// </summary>
        /// <param name="url">The uri.</param>
        /// <returns>IFileRepository.</returns>
        /// <exception cref="ResourceNotFoundException">Addressed collection is not a valid file collection in the data model</exception>
        public IFileRepository FindFileRepository(string url)
        {
            // The data model is looked up with the trimmed base uri, while the collection is
            // resolved from the full url.
            var uniformUrl = new RestUri(url, UriKind.RelativeOrAbsolute).TrimmedBaseUri();
            FileCollection collection = dataModelService.Get(uniformUrl).GetCollection(url) as FileCollection;
            if (collection == null)
            {
                throw new ResourceNotFoundException(url, "Addressed collection is not a valid file collection in the data model");
            }

            IFileRepository repository;
            // A top-level file collection has no parent id, so the repository gets a null parent
            // key.
            if (string.IsNullOrEmpty(uniformUrl.ParentId))
            {
                repository = new global::Selsatia.Service.Configuration.Data.File.SqliteFileRepository(this.Connection, "main", collection.Uid, null);
            }
            else
            {
                repository = new global::Selsatia.Service.Configuration.Data.File.SqliteFileRepository(
                    this.Connection,
                    "main",
                    collection.Uid,
                    this.entityKeyFactory.FromUrl(uniformUrl.ParentEntityUrl));
            }

            // Wrapping follows the same order as for documents: the current undo operation first,
            // then the stack, and otherwise no undo wrapper.
            if (CurrentUndoContext != null)
            {
                return new UndoFileRepository(repository, CurrentUndoContext);
            }

            if (this.UndoStack != null)
            {
                return new UndoFileRepository(repository, this.UndoStack);
            }

            return repository;
        }

        /// <summary>
        /// Finds the association repository.
        /// </summary>
        /// <returns>IAssociationRepository.</returns>
        public IAssociationRepository FindAssociationRepository()
        {
            var repositoryBuilder = new SqliteAssociationRepositoryBuilder(this.Connection);

            if (CurrentUndoContext != null)
            {
                repositoryBuilder.WithUndoStack(CurrentUndoContext);
            }
            else
            {
                // Without an active undo operation this passes UndoStack, which is null for
                // contexts created without undo.
                repositoryBuilder.WithUndoStack(UndoStack);
            }

            return repositoryBuilder.Build();
        }

        [SuppressMessage("ReSharper", "UseObjectOrCollectionInitializer")]
        public IUndoRepository UndoRepository()
        {
            var repositoryBuilder = new UndoRepositoryBuilder(this.Connection);
            repositoryBuilder.WithTriggerFactory(triggerFactory);
            return repositoryBuilder.Build();
        }

        public IReconstructionRepository CreateReconstructionRepository()
        {
            var repositoryBuilder = new ReconstructionRepositoryBuilder(this.Connection, this.entityKeyFactory);
            if (CurrentUndoContext != null)
            {
                repositoryBuilder.WithUndoStack(CurrentUndoContext);
            }                
            else if (UndoStack != null)
            {
                // Without an active operation, a new context is created on the stack here, so
                // reconstruction changes are still recorded.
                repositoryBuilder.WithUndoStack(UndoStack.CreateContext());
            }

            return repositoryBuilder.Build();
        }

        public IXmlRepositoryBuilder CreateXmlRepositoryBuilder()
        {
            return new SqliteXmlRepositoryBuilder(this.Connection);
        }

        /// <summary>
        /// Finds the queryable document repository.
        /// </summary>
        /// <returns>IQueryableRepository&lt;XmlEntity&gt;.</returns>
        public IQueryableRepository<XmlEntity> CreateQueryableDocumentRepository()
        {
            return this.repositoryFactory.CreateQueryableRepository(this.Connection);
        }

        /// <summary>
        /// Finds the queryable file repository.
        /// </summary>
        /// <returns>IQueryableRepository&lt;IFileEntity&gt;.</returns>
        public IQueryableRepository<IFileEntity> CreateQueryableFileRepository()
        {
            return this.repositoryFactory.CreateQueryableFileRepository(this.Connection);
        }

        /// <summary>
        /// Finds the queryable association repository.
        /// <para>
        /// The repository instance is created on every call.
        /// </para>
        /// </summary>
        /// <returns>IQueryableAssociationRepository.</returns>
        public IQueryableAssociationRepository CreateAssociationRepository()
        {
            return this.repositoryFactory.CreateQueryableAssociationRepository(this.Connection);
        }
        
        /// <summary>
        /// Begins the transaction.
        /// </summary>
        /// <param name="type">The transaction type.</param>
        /// <exception cref="DataContextException">Transaction could not be begun</exception>
        public void BeginTransaction(TransactionType type)
        {
            try
            {
                using (IDbCommand com = this.Connection.CreateCommand())
                {
                    com.CommandType = CommandType.Text;

                    // Read uses a deferred BEGIN, which takes no lock until first access.
                    // IMMEDIATE reserves the write lock at once, and EXCLUSIVE also blocks other
                    // readers.
                    switch (type)
                    {
                        case TransactionType.Read:
                            com.CommandText = "BEGIN;";
                            break;
                        case TransactionType.Write:
                            com.CommandText = "BEGIN IMMEDIATE;";
                            break;
                        case TransactionType.WriteExclusive:
                            com.CommandText = "BEGIN EXCLUSIVE;";
                            break;
                    }

                    // A TransactionType not handled in the switch leaves CommandText unset.
                    com.ExecuteNonQuery();
                    // The transaction state is set only after BEGIN succeeded, so a failed BEGIN
                    // leaves Transaction unchanged.
                    Transaction = type;
                }
            }
            catch (SQLiteException e)
            {
                throw new DataContextException(string.Format("BEGIN of transaction '{0}' could not be executed!", type), e);
            }
        }

        /// <summary>
        /// Commits this instance.
        /// </summary>
        /// <exception cref="DataContextException">Running transaction can not be commited</exception>
        public void Commit()
        {
            try
            {
                using (IDbCommand com = this.Connection.CreateCommand())
                {
                    com.CommandType = CommandType.Text;
                    com.CommandText = "COMMIT;";
                    com.ExecuteNonQuery();
                    // The state is cleared only on success; if COMMIT fails, Transaction still
                    // holds the type, so Dispose will try a rollback.
                    Transaction = null;
                }
            }
            catch (SQLiteException e)
            {
                throw new DataContextException(string.Format("COMMIT of transaction '{0}' could not be executed!", Transaction), e);
            }
        }

        /// <summary>
        /// Rollbacks this instance.
        /// </summary>
        /// <exception cref="DataContextException">Only running transaction can be rolled back</exception>
        public void Rollback()
        {
            try
            {
                using (IDbCommand com = this.Connection.CreateCommand())
                {
                    com.CommandType = CommandType.Text;
                    com.CommandText = "ROLLBACK;";
                    com.ExecuteNonQuery();
                    Transaction = null;
                }
            }
            catch (SQLiteException e)
            {
                // The message shows the transaction state as it was before the failed rollback.
                throw new DataContextException(string.Format("ROLLBACK of transaction '{0}' could not be executed!", Transaction), e);
            }
        }

        /// <summary>
        /// Starts a new undo operation by creating a new context on the undo stack.
        /// Before making changes with the data context you have to call this method.
        /// </summary>
        /// <exception cref="System.NotSupportedException">Data context was not initialized with undo support (UndoStack)!</exception>
        public void StartNewUndoOperation()
        {
            if (UndoStack == null)
            {
                throw new NotSupportedException("Data context was not initialized with undo support (UndoStack)!");
            }

            // Each call replaces the current operation, so changes made afterwards belong to the
            // new undo context.
            CurrentUndoContext = UndoStack.CreateContext();
        }

        /// <summary>
        /// Rolls back a running transaction.
        /// </summary>
        public void Dispose()
        {
            // Dispose only rolls back an open transaction; the connection is closed by the
            // factory, not here.
            if (Transaction != null)
            {
                // If ROLLBACK fails, the DataContextException escapes Dispose and Transaction
                // stays set.
                Rollback();
                Transaction = null;
            }
        }

        public IChangeLog BuildChangeLog(RestUri projectUrl)
        {
            // Only project urls get a change log, and the change log document lives under
            // {project}/changes.
            if (projectUrl != null && !string.IsNullOrEmpty(projectUrl.ToString()) && projectUrl.Type == RestUriParser.ResourceType.Project)
            {
                RestUri changeLogUri = projectUrl.Append("changes");
                IDocumentPersistence repository = this.CreateDocumentPersistence();
                // For a project that does not exist, null is returned instead of a writer.
                if (repository.Exists(projectUrl))
                {
                    var builder =
                        new ChangeLogRepositoryWriter(
                            repository,
                            changeLogUri,
                            new XmlTemplateProvider(),
                            new ChangeLogDocumentParser(),
                            UndoStack,
                            EventCollector);
                    builder.Author = UserName;
                    return builder;
                }
            }

            return null;
        }

        public IChangeLog CreateBuildEventedChangeLog(RestUri projectUrl)
        {
            return this.BuildChangeLog(projectUrl);
        }

        public IDocumentPersistence CreateDocumentPersistence()
        {
            return this.repositoryFactory.CreateDocumentPersistence(this, userName);
        }

        public IFilePersistence CreateFilePersistence()
        {
            return this.repositoryFactory.CreateFileRepository(this);
        }

        public IAssociationPersistence CreateAssociationPersistence()
        {
            return this.repositoryFactory.CreateAssociationPersistence(this);
        }

        public void RemoveAssociationFromCache(RestUri entryUrl)
        {
            string associationId = this.entityKeyFactory.FromUrl(entryUrl).Value;
            // The cache is searched linearly by association id, and only the first key that holds
            // this id is changed.
            var associationList = this.associationCache.Value?.FirstOrDefault(v => v.Value.Contains(associationId));
            if (associationList?.Value != null)
            {
                associationList.Value.Value.Remove(associationId);
                // An empty list is removed so that the key no longer counts as an existing
                // association.
                if (!associationList.Value.Value.Any())
                {
                    this.associationCache.Value.Remove(associationList.Value);
                }
            }
        }

        /// <summary>
        /// Adds the association to cache if a new one was inserted in the current operation.
        /// </summary>
        /// <param name="associationUid">The association uid.</param>
        /// <param name="fromEntityId">From entity id.</param>
        /// <param name="toEntityId">To entity id.</param>
        /// <param name="associationId">The association id.</param>
        public void AddAssociationToCache(string associationUid, EntityKey fromEntityId, EntityKey toEntityId, string associationId)
        {
            // The key comes from the association repository, so it matches the keys that
            // GetAllAssociationKeys fills the cache with.
            string hashKey = this.FindAssociationRepository().CreateAssociationKey(associationUid, fromEntityId, toEntityId);

            if (this.associationCache.Value?.ContainsKey(hashKey) == false)
            {
                this.associationCache.Value.Add(hashKey, new List<string>());
            }

            // Duplicate association ids are not checked and are added again to the same key.
            this.associationCache.Value?[hashKey].Add(associationId);
        }

        public bool DoesAssociationExist(EntityKey fromEntityId, EntityKey toEntityId, string associationUid)
        {
            // The cache is passed along so existence checks see inserts and removals made through
            // this context without querying again.
            return this.FindAssociationRepository().DoesAssociationExist(fromEntityId, toEntityId, associationUid, this.associationCache.Value);
        }

        private EntityKey GetParentEntityKey(string url)
        {
            string[] splitUri = url.Split('/');
            // Path segments that start with '$' are entity ids. For example,
            // projects/$p1/items/$i2 gives ["p1","i2"].
            List<string> entityIds = splitUri.Where(s => s.StartsWith("$")).Select(s => s.Substring(1)).ToList();
            EntityKey parentId = null;
            if (entityIds.Count > 0)
            {
                bool isLastCurrent = splitUri.Last().StartsWith("$");
                // A url that ends in a single entity id has no parent to check, so null is
                // returned.
                if (!isLastCurrent || entityIds.Count > 1)
                {
                    // If the url ends in an id, the second to last id is the parent; otherwise the
                    // last id is. In the example above, the parent is i2 for
                    // projects/$p1/items/$i2/sub and p1 for projects/$p1/items/$i2.
                    string last = isLastCurrent ? entityIds[entityIds.Count - 2] : entityIds.Last();
                    string newLast = last;
                    bool foundFirstEntity = false;
                    foreach (string split in splitUri)
                    {
                        if (foundFirstEntity)
                        {
                            // The segment after "projects" is taken as the project id, with its
                            // first character removed.
                            newLast = split.Substring(1);
                            break;
                        }

                        if (split.Equals("projects"))
                        {
                            foundFirstEntity = true;
                        }
                    }

                    if (!last.Equals(newLast))
                    {
                        // Parents that are not the project itself are qualified with the project
                        // id. For example, "p1:i2".
                        last = newLast + ":" + last;
                    }

                    parentId = new EntityKeyString(last);
                    // Only the parent is checked; the last addressed entity is not checked, so a
                    // DELETE of a missing entity can still reach the repository.
                    if (!this.repositoryFactory.CreateQueryableRepository(this.Connection).Exists(parentId))
                    {
                        throw new ResourceNotFoundException(url, "If at least one entity along the relative uri does not exist in the file system. If relative uri addresses an entity in the last uri part it is not checked if the repository can find it cause e.g. a DELETE on non existing entity is allowed.");
                    }
                }
            }

            return parentId;
        }

        /// <summary>
        /// Initializes the association cache. Fills a dictionary with all association keys
        /// from the association repository, where the key is the association key
        /// and the value is a list of association ids.
        /// </summary>
        /// <returns>IDictionary&lt;System.String, IList&lt;System.String&gt;&gt;.</returns>
        private IDictionary<string, IList<string>> CreateAssociationCache()
        {
            IDictionary<string, IList<string>> cache = new Dictionary<string, IList<string>>();
            foreach (var entry in this.FindAssociationRepository().GetAllAssociationKeys())
            {
                if (!cache.ContainsKey(entry.Key))
                {
                    cache.Add(entry.Key, new List<string>());
                }

                // Several association ids can share one key, so the value is a list rather than a
                // single id.
                cache[entry.Key].Add(entry.Value);
            }

            return cache;
        }
    }
}

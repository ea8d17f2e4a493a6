/*
 * Declares a unit of data access that extends the model factory and is disposable. It exposes the
 * undo stack, current undo context and transaction type, finds XML and file repositories by URL,
 * creates builders and queryable repositories, and keeps an association cache. Transactions open
 * with BeginTransaction and end with Commit or Rollback.
 */
using System;
using System.Data;
using Selsatia.BaseSystem.Data;
using Selsatia.BaseSystem.Data.Association;
using Selsatia.BaseSystem.Data.Document;
using Selsatia.BaseSystem.Data.File;
using Selsatia.BaseSystem.Data.Queryable;
using Selsatia.BaseSystem.Data.Reconstruction;
using Selsatia.BaseSystem.Url;
using Selsatia.Service.Configuration.Data.Builder;
using Selsatia.Service.Configuration.Data.Undo;

namespace Selsatia.Service.Configuration.Data.DataContext
{
    public interface IDataContext : IModelFactory, IDisposable
    {
        IUndoStack UndoStack { get; }

        /// <summary>
        /// Nullable, so a context can report no transaction type.
        /// </summary>
        TransactionType? Transaction { get; }

        /// <summary>
        /// Gets the current undo context if available, otherwise null.
        /// </summary>
        IUndoLogContext CurrentUndoContext { get; }

        IXmlEntityRepository FindXmlRepository(string url);

        IAssociationRepository FindAssociationRepository();

        IFileRepository FindFileRepository(string url);

        IUndoRepository UndoRepository();

        IReconstructionRepository CreateReconstructionRepository();

        void BeginTransaction(TransactionType type);

        void Commit();

        void Rollback();

        void StartNewUndoOperation();

        IXmlRepositoryBuilder CreateXmlRepositoryBuilder();

        IQueryableRepository<XmlEntity> CreateQueryableDocumentRepository();

        IQueryableRepository<IFileEntity> CreateQueryableFileRepository();

        /// <summary>
        ///     Creates an query able association repository. Not to use with IAssociationRepositoryBuilder!
        ///     Read-only and dispose this repository when it is no longer used!
        /// </summary>
        IQueryableAssociationRepository CreateAssociationRepository();

        /// <summary>
        /// The cache is cleared by entry URL but filled and queried by entity keys and association
        /// uid.
        /// </summary>
        void RemoveAssociationFromCache(RestUri entryUrl);

        void AddAssociationToCache(
            string associationUid,
            EntityKey fromEntityId,
            EntityKey toEntityId,
            string associationId);

        /// <summary>
        /// Takes the same from, to and uid values that AddAssociationToCache stores.
        /// </summary>
        bool DoesAssociationExist(
            EntityKey fromEntityId,
            EntityKey toEntityId,
            string associationUid);
    }

    /// <summary>
    /// Values taken by BeginTransaction and reported by Transaction.
    /// </summary>
    public enum TransactionType
    {
        Read,
        Write,
        WriteExclusive
    }
}

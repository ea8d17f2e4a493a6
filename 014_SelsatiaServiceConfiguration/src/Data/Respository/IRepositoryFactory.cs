/*
 * Declares creating repositories in two groups: queryable ones for XML entities, files and
 * associations built on a database connection, and persistence objects for associations, documents
 * and files built on a data context.
 */
using System.Data;
using Selsatia.BaseSystem.Data.Association;
using Selsatia.BaseSystem.Data.Document;
using Selsatia.BaseSystem.Data.File;
using Selsatia.BaseSystem.Data.Queryable;
using Selsatia.Service.Configuration.Data.DataContext;
using Selsatia.Service.Configuration.Service.Data;

namespace Selsatia.Service.Configuration.Data.Respository
{
    public interface IRepositoryFactory
    {
        IQueryableRepository<XmlEntity> CreateQueryableRepository(IDbConnection connection);

        IQueryableRepository<IFileEntity> CreateQueryableFileRepository(IDbConnection connection);

        IQueryableAssociationRepository CreateQueryableAssociationRepository(IDbConnection connection);

        IAssociationPersistence CreateAssociationPersistence(IDataContext dataContext);

        /// <summary>
        /// Only document persistence also takes an author name.
        /// </summary>
        IDocumentPersistence CreateDocumentPersistence(IDataContext dataContext, string author);

        IFilePersistence CreateFileRepository(IDataContext dataContext);
    }
}

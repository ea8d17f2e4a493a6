/*
 * Writes entities, associations and files straight into the SQLite store, one row per call, using
 * commands built by the injected command creator. Each Insert derives the column values from the
 * domain object, runs the command, and treats zero affected rows as a failure. All failures are
 * reported as ObjectCacheException: the repository's own exceptions pass through untouched, while
 * any other error from creating or executing the command is wrapped in one that names the object's
 * URL.
 */
using Selsatia.BaseSystem.Data;
using Selsatia.BaseSystem.Data.Association;
using Selsatia.BaseSystem.Data.Document;
using Selsatia.BaseSystem.Data.File;
using Selsatia.BaseSystem.Data.Project;
using Selsatia.BaseSystem.Data.Reconstruction;
using Selsatia.BaseSystem.Dto.Association;
using Selsatia.BaseSystem.ExtensionMethods;
using Selsatia.BaseSystem.Repository;
using Selsatia.Service.Configuration.Data.Key;
using System;
using System.Data;
using System.Globalization;
using System.Linq;

namespace Selsatia.Service.Configuration.Data.Reconstruction
{
    public class ReconstructionRepository : IReconstructionRepository
    {
        private readonly IReconstructionRepositoryCommandCreator commandCreator;

        private readonly IEntityKeyFactory entityKeyFactory;

        public ReconstructionRepository(IReconstructionRepositoryCommandCreator commandCreator, IEntityKeyFactory entityKeyFactory)
        {
            this.commandCreator = commandCreator;
            this.entityKeyFactory = entityKeyFactory;
        }

        /// <inheritdoc/>
        public void Insert(ILink link)
        {
            // Keys and the URL are derived before the try block, so errors from FromUrl reach the
            // caller unwrapped. The two end ids come from the first and second link ends, in
            // enumeration order.
            string id1 = GetIdFromLink(link, 0);
            string id2 = GetIdFromLink(link, 1);
            string id = entityKeyFactory.FromUrl(link.SelfUrl).Value;
            string uid = link.AssociationUid;
            // Stored as invariant lowercase text, so a boolean true is written as "true".
            string removable = link.Removable.ToString(CultureInfo.InvariantCulture).ToLowerInvariant();
            var url = link.SelfUrl.ToString();

            try
            {
                // Sort indexes come from the first and last end; for a two-ended link these are
                // the same ends as id1 and id2.
                using (IDbCommand command = commandCreator.CreateAssociationInsertCommand(id, url, id1, id2, uid, removable, link.Ends.First().SortIndex, link.Ends.Last().SortIndex))
                {
                    var result = command.ExecuteNonQuery();
                    if (result < 1)
                    {
                        throw new ObjectCacheException("Entry could not be inserted in SQLite database!");
                    }
                }
            }
            catch (ObjectCacheException)
            {
                // Rethrown as is, so the zero-rows exception is not wrapped a second time by the
                // general handler below.
                throw;
            }
            catch (Exception ex)
            {
                throw CreateException(link, ex);
            }
        }

        /// <inheritdoc/>
        public void Insert(XmlEntity entity)
        {
            var id = entity.Id.ToString();
            var url = entity.Url.ToString();
            // A missing parent becomes an empty string, which the command creator binds as NULL.
            var parentId = entity.ParentId == null ? string.Empty : entity.ParentId.Value;
            var collectionUid = entity.CollectionUid;
            // Both timestamps are stored in UTC; values already in UTC are unchanged.
            var created = entity.Created.ToUniversalTime();
            var lastmodified = entity.LastModified.ToUniversalTime();
            var xml = entity.Content;

            try
            {
                using (IDbCommand command = commandCreator.CreateEntityInsertCommand(id, url, parentId, collectionUid, created, lastmodified, xml))
                {
                    int result = command.ExecuteNonQuery();
                    if (result < 1)
                    {
                        throw new ObjectCacheException("Entry could not be inserted in SQLite database!");
                    }
                }
            }
            catch (ObjectCacheException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw CreateException(entity, ex);
            }
        }

        /// <inheritdoc/>
        public void Insert(IFileEntity file)
        {
            InsertFile(file);
        }

        private static Exception CreateException(ILink association, Exception innerException)
        {
            return new ObjectCacheException($"insert association failed ({association.SelfUrl})", innerException);
        }

        private static Exception CreateException(IDomainEntity entity, Exception innerException)
        {
            return new ObjectCacheException($"insert entity failed ({entity.Url})", innerException);
        }

        /// <summary>
        /// File rows go into the same main table as entities, with the content stream stored as
        /// binary; the parent key is passed on as is.
        /// </summary>
        private void InsertFile(IFileEntity entity)
        {
            try
            {
                using (IDbCommand command = commandCreator.CreateInsertBinaryDataCommand(entity.Id, entity.Url, entity.ParentId, entity.CollectionUid, entity.Content, entity.Created, entity.LastModified))
                {
                    var result = command.ExecuteNonQuery();
                    if (result < 1)
                    {
                        throw new ObjectCacheException("Dataentry could not be inserted in SQLite database!");
                    }
                }
            }
            catch (ObjectCacheException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw CreateException(entity, ex);
            }
        }

        /// <summary>
        /// Materializes the ends on every call and resolves the i-th end's Href to a key value, so
        /// the link needs at least i+1 ends.
        /// </summary>
        private string GetIdFromLink(ILink link, int i)
        {
            var ids = link.Ends.ToList();
            return entityKeyFactory.FromUrl(ids[i].Href).Value;
        }
    }
}

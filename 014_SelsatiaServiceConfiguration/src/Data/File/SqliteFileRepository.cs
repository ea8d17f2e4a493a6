using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using Selsatia.BaseSystem.Data;
using Selsatia.BaseSystem.Data.File;
using Selsatia.BaseSystem.Repository;

namespace Selsatia.Service.Configuration.Data.File
{
    /// <summary>
    /// The files of one file collection below one parent, stored as rows of the entity table
    /// with their bytes as content.
    /// </summary>
    public class SqliteFileRepository : SqliteEntityRepositoryBase, IFileRepository
    {
        public SqliteFileRepository(IDbConnection connection, string tableName, string collectionUid, EntityKey parentId)
            : base(connection, tableName, collectionUid, parentId)
        {
        }

        public void Create(bool overwriteExisting)
        {
        }

        public void Dispose()
        {
        }

        public IFileEntity GetById(EntityKey id)
        {
            using (var command = CreateSelectByIdCommand(id))
            using (var reader = command.ExecuteReader())
            {
                if (!reader.Read())
                {
                    return null;
                }

                return new FileEntity(id, reader.GetDateTime(0).ToUniversalTime(), reader.GetDateTime(1).ToUniversalTime(), new Uri(reader.GetString(2), UriKind.RelativeOrAbsolute), reader.IsDBNull(3) ? CollectionUid : reader.GetString(3), reader.IsDBNull(4) ? null : new EntityKeyString(reader.GetString(4)), new MemoryStream((byte[])reader[5]));
            }
        }

        public Stream GetContent(EntityKey id) => GetContentAsStreamById(id);

        public void Insert(IFileEntity entity)
        {
            InsertRow(entity.Id.Value, entity.Url, entity.Created, entity.Content);
        }

        public void Update(IFileEntity entity)
        {
            UpdateRow(entity.Id, DateTime.UtcNow, entity.Content);
        }

        public IFileEntity Import(IFileEntity entity)
        {
            if (Exists(entity.Id))
            {
                Update(entity);
            }
            else
            {
                Insert(entity);
            }

            return GetById(entity.Id);
        }

        public IEnumerator<IFileEntity> GetEnumerator()
        {
            foreach (var id in GetEntityIds())
            {
                yield return GetById(id);
            }
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}

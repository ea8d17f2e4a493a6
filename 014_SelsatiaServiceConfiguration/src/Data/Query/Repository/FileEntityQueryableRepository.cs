using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using Selsatia.BaseSystem.Data;
using Selsatia.BaseSystem.Data.File;
using Selsatia.BaseSystem.Data.Queryable;

namespace Selsatia.Service.Configuration.Data.Query.Repository
{
    /// <summary>
    /// Reads the files of the entity table that match a query, each with its content in memory;
    /// rows marked for undo stay hidden.
    /// </summary>
    public class FileEntityQueryableRepository : SqliteEntityRepositoryBase, IQueryableRepository<IFileEntity>
    {
        private readonly IDbCommandFactory commandFactory;

        public FileEntityQueryableRepository(IDbConnection connection, string tableName, IDbCommandFactory commandFactory)
            : base(connection, tableName)
        {
            this.commandFactory = commandFactory;
        }

        public IEnumerable<IFileEntity> Get(IQuery query)
        {
            using (var command = CreateSelectEntitiesCommand(commandFactory.CreateWhere(query.Where)))
            {
                SqliteCommandFactory.BindWhere(command, query.Where);
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new FileEntity(new EntityKeyString(reader.GetString(0)), reader.GetDateTime(1).ToUniversalTime(), reader.GetDateTime(2).ToUniversalTime(), new Uri(reader.GetString(3), UriKind.RelativeOrAbsolute), reader.IsDBNull(4) ? null : reader.GetString(4), reader.IsDBNull(5) ? null : new EntityKeyString(reader.GetString(5)), new MemoryStream((byte[])reader[6]));
                    }
                }
            }
        }
    }
}

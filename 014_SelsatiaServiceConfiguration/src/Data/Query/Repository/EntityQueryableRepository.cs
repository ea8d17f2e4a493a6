using System;
using System.Collections.Generic;
using System.Data;
using Selsatia.BaseSystem.Data;
using Selsatia.BaseSystem.Data.Document;
using Selsatia.BaseSystem.Data.Queryable;

namespace Selsatia.Service.Configuration.Data.Query.Repository
{
    /// <summary>
    /// Reads the documents of the entity table that match a query; rows marked for undo stay
    /// hidden.
    /// </summary>
    public class EntityQueryableRepository : SqliteEntityRepositoryBase, IQueryableRepository<XmlEntity>
    {
        private readonly IDbCommandFactory commandFactory;

        public EntityQueryableRepository(IDbConnection connection, string tableName, IDbCommandFactory commandFactory)
            : base(connection, tableName)
        {
            this.commandFactory = commandFactory;
        }

        public IEnumerable<XmlEntity> Get(IQuery query)
        {
            using (var command = CreateSelectEntitiesCommand(commandFactory.CreateWhere(query.Where)))
            {
                SqliteCommandFactory.BindWhere(command, query.Where);
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new XmlEntity(new EntityKeyString(reader.GetString(0)), reader.GetString(6), reader.GetDateTime(1).ToUniversalTime(), reader.GetDateTime(2).ToUniversalTime(), new Uri(reader.GetString(3), UriKind.RelativeOrAbsolute), reader.IsDBNull(4) ? null : reader.GetString(4), reader.IsDBNull(5) ? null : new EntityKeyString(reader.GetString(5)));
                    }
                }
            }
        }
    }
}

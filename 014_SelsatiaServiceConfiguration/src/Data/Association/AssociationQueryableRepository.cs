/*
 * Reads associations between entities from a database connection and turns rows into Association
 * objects whose two ends each carry an entity id, URL and sort index. Every read asks the
 * SqliteAssociationTableGateway built in the constructor for a command on the shared Connection,
 * runs it, and maps columns by position, so each mapping must follow the column order of the
 * matching gateway SELECT. Most readers are iterators: the query runs only when the result is
 * enumerated, and the command and reader are disposed when enumeration ends. Some queries take
 * their undo-log filter from the gateway's AccessEntitiesMarkedForUndo flag and others always
 * apply it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml;
using Selsatia.BaseSystem.Data;
using Selsatia.BaseSystem.Data.Association;
using Selsatia.BaseSystem.Data.Queryable;
using Selsatia.BaseSystem.Logging;
using Selsatia.BaseSystem.Url;

namespace Selsatia.Service.Configuration.Data.Association
{
    /// <summary>
    /// Read side only; SqliteAssociationRepository derives from it to add insert and delete,
    /// reusing Connection and TableGateway.
    /// </summary>
    public class AssociationQueryableRepository : IQueryableAssociationRepository
    {
        /// <summary>
        /// Used only by Get, to turn a query's where clause into SQL text.
        /// </summary>
        private readonly IDbCommandFactory commandFactory;

        /// <summary>
        /// Table names go into SQL text as given. The connection is stored but never opened or
        /// closed here, so it must be open whenever a command runs.
        /// </summary>
        public AssociationQueryableRepository(IDbConnection connection, string tableName, string entityTableName, IDbCommandFactory commandFactory)
        {
            if (connection == null)
                throw new ArgumentNullException("connection");

            if (commandFactory == null)
                throw new ArgumentNullException("commandFactory");

            if (string.IsNullOrEmpty(tableName))
                throw new ArgumentException("tableName");

            if (string.IsNullOrEmpty(entityTableName))
                throw new ArgumentException("entityTableName");

            Connection = connection;
            this.commandFactory = commandFactory;
            TableGateway = new SqliteAssociationTableGateway(tableName, entityTableName);
        }

        protected IDbConnection Connection { get; private set; }

        protected SqliteAssociationTableGateway TableGateway { get; private set; }

        public IEnumerable<IAssociation> FindByRelatedId(EntityKey relatedId, string associationUid)
        {
            // Nothing runs until the caller starts enumerating, and relatedId.Value is read only
            // at that point.
            using (var selectAssociationsCommand = TableGateway.CreateSelectAssociationsByUidCommand(Connection, relatedId.Value, associationUid))
            {
                using (var reader = selectAssociationsCommand.ExecuteReader())
                {
                    // Both UNION halves match a self-association (id1 equal to id2). UNION drops
                    // the second row only when it is identical, so such an association comes back
                    // once when its two sort indices match and twice when they differ.
                    while (reader.Read())
                    {
                        // The queried end is built for each row, as each association holds its own
                        // sort index; its URL and sort index come from that row's columns 2 and 7.
                        // Column order follows the UNION in
                        // CreateSelectAssociationsByUidCommand: 0 other id, 1 other URL, 2
                        // queried URL, 3 association id, 5 removable, 6 other sort index, 7
                        // queried sort index.
                        var relatedEnd = new AssociationEnd(relatedId, reader.GetString(2), reader.GetValue(7).ToString());

                        var otherEnd = new AssociationEnd(new EntityKeyString(reader.GetString(0)), reader.GetString(1), reader.GetValue(6).ToString());
                        // Removable is stored as text; XmlConvert.ToBoolean accepts "true",
                        // "false", "1" and "0", and the insert path writes the lowercase words.
                        yield return new BaseSystem.Data.Association.Association(new EntityKeyString(reader.GetString(3)), associationUid, relatedEnd,
                                                                     otherEnd, XmlConvert.ToBoolean(reader.GetString(5)));
                    }
                }
            }
        }

        public IEnumerable<IAssociation> FindByRelatedId(EntityKey relatedId)
        {
            // Same column layout as the uid-filtered query but across all association types, so
            // the type uid is read from column 4 of each row.
            using (var selectAssociationsCommand = TableGateway.CreateSelectAssociationsByRelatedIdsCommand(Connection, relatedId.Value))
            {
                using (var reader = selectAssociationsCommand.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var relatedEnd = new AssociationEnd(relatedId, reader.GetString(2), reader.GetValue(7).ToString());

                        var otherEnd = new AssociationEnd(new EntityKeyString(reader.GetString(0)), reader.GetString(1), reader.GetValue(6).ToString());
                        yield return new BaseSystem.Data.Association.Association(new EntityKeyString(reader.GetString(3)), reader.GetString(4), relatedEnd,
                                                                     otherEnd, XmlConvert.ToBoolean(reader.GetString(5)));
                    }
                }
            }
        }

        public IEnumerable<IAssociation> FindByRelatedIds(IEnumerable<EntityKey> relatedIds)
        {
            // All requested ids go into one command as quoted literals; the gateway decides how a
            // long list is split.
            using (var selectAssociationsCommand = TableGateway.CreateSelectAssociationsByRelatedIdsCommand(Connection, relatedIds.Select(i => i.Value)))
            {
                using (var reader = selectAssociationsCommand.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // The multi-id query puts the end that matched the id list first in each
                        // UNION half, so otherEnd1 is always an end from relatedIds and otherEnd2
                        // its partner. Columns: 0 matched id, 1 partner id, 2 partner URL, 3
                        // matched URL, 4 association id, 5 uid, 6 removable, 7 matched sort index,
                        // 8 partner sort index.
                        var otherEnd1 = new AssociationEnd(new EntityKeyString(reader.GetString(0)), reader.GetString(3), reader.GetValue(7).ToString());
                        var otherEnd2 = new AssociationEnd(new EntityKeyString(reader.GetString(1)), reader.GetString(2), reader.GetValue(8).ToString());
                        // When both ends are in relatedIds, the association is returned once per
                        // orientation: with ids {A, B}, an A–B association gives one result with A
                        // first and one with B first.
                        yield return new BaseSystem.Data.Association.Association(new EntityKeyString(reader.GetString(4)), reader.GetString(5), otherEnd1,
                                                                     otherEnd2, XmlConvert.ToBoolean(reader.GetString(6)));
                    }
                }
            }
        }

        public IAssociation GetById(EntityKey id)
        {
            // Ends keep stored order here: columns 0 and 1 are id1 and its URL, 2 and 3 are id2
            // and its URL, and 6 and 7 are their sort indices.
            using (var selectAssociationCommand = TableGateway.CreateSelectByIdCommand(Connection, id.Value))
            {
                using (var reader = selectAssociationCommand.ExecuteReader())
                {
                    // Only the first row is used; returning from inside the using blocks disposes
                    // the reader and the command.
                    while (reader.Read())
                    {
                        return new BaseSystem.Data.Association.Association(id, reader.GetString(4),
                                                                     new AssociationEnd(new EntityKeyString(reader.GetString(0)), reader.GetString(1), reader.GetValue(6).ToString()),
                                                                     new AssociationEnd(new EntityKeyString(reader.GetString(2)), reader.GetString(3), reader.GetValue(7).ToString()), XmlConvert.ToBoolean(reader.GetString(5)));
                    }
                }
            }
            // Null when no row matched: an unknown id, a row marked for undo while
            // AccessEntitiesMarkedForUndo is false, or an end whose entity row is absent from the
            // inner join.
            return null;
        }

        public bool Exists(EntityKey id)
        {
            if (id == null)
                throw new ArgumentNullException("id");

            object actualCount;
            // This query reads the association table alone and always skips undo-marked rows,
            // whatever AccessEntitiesMarkedForUndo says.
            using (var existsCommand = TableGateway.CreateExistsCommand(Connection, id.Value))
            {
                actualCount = existsCommand.ExecuteScalar();
            }

            // ExecuteScalar gives null only when no row matched; a stored NULL in the created
            // column comes back as DBNull.Value, which still counts as existing.
            return actualCount != null;
        }

        public IEnumerable<IAssociation> Get(IQuery query)
        {
            // The where text uses the prefix "a.", the alias the gateway gives the association
            // table. BindWhere must then add the query's parameters before the command runs.
            using (var selectAssociationsCommand = TableGateway.CreateSelectCommand(Connection, commandFactory.CreateWhere(query.Where, "a.")))
            {
                SqliteCommandFactory.BindWhere(selectAssociationsCommand, query.Where);
                using (var reader = selectAssociationsCommand.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Column layout: 0 to 3 are id1, URL1, id2 and URL2; 4 is the uid; 5 is
                        // removable; 6 is the association id; 7 and 8 are the sort indices.
                        yield return new BaseSystem.Data.Association.Association(new EntityKeyString(reader.GetString(6)), reader.GetString(4),
                                                                     new AssociationEnd(new EntityKeyString(reader.GetString(0)), reader.GetString(1), reader.GetValue(7).ToString()),
                                                                     new AssociationEnd(new EntityKeyString(reader.GetString(2)), reader.GetString(3), reader.GetValue(8).ToString()),
                                                                     XmlConvert.ToBoolean(reader.GetString(5)));
                    }
                }
            }
        }

        /// <summary>
        /// Keys are built by CreateAssociationKey in stored end order. Only associations not marked
        /// for undo whose ends both exist in the entity table are listed.
        /// </summary>
        public IEnumerable<KeyValuePair<string, string>> GetAllAssociationKeys()
        {
            using (var selectAssociationsCommand = TableGateway.CreateSelectAssociationCommand(Connection))
            {
                using (var reader = selectAssociationsCommand.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var end1 = reader.GetString(0);
                        var end2 = reader.GetString(1);
                        var associationUid = reader.GetString(2);
                        var associationId = reader.GetString(3);

                        // Each pair maps that key to the association's own id.
                        yield return new KeyValuePair<string, string>(CreateAssociationKey(associationUid, end1, end2), associationId);
                    }
                }
            }
        }

        public bool DoesAssociationExist(
            EntityKey end1, EntityKey end2, string associationUid, IDictionary<string, IList<string>> associationCache)
        {
            // With a cache, the answer comes from the cache alone and checks both end orders. A
            // pair stored in the database but missing from the cache therefore reports false.
            if(associationCache != null)
            {
                return associationCache.ContainsKey(this.CreateAssociationKey(associationUid, end1, end2)) ||
                    associationCache.ContainsKey(this.CreateAssociationKey(associationUid, end2, end1));
            }
            // Without a cache, COUNT matches either end order for this uid and follows
            // AccessEntitiesMarkedForUndo.
            using (var selectAssociationsCommand = TableGateway.CreateSelectCountExistingAssociationCommand(Connection, end1.Value, end2.Value, associationUid))
            {
                using (var reader = selectAssociationsCommand.ExecuteReader())
                {
                    if (reader.Read())
                    {
                        return reader.GetInt32(0) > 0;
                    }
                }
            }
            // COUNT returns a row even when nothing matches, so this is reached only if the reader
            // yields no row at all.
            return false;
        }

        public string CreateAssociationKey(string associationUid, EntityKey fromEntityId, EntityKey toEntityId)
        {
            return CreateAssociationKey(associationUid, fromEntityId.Value, toEntityId.Value);
        }

        /// <summary>
        /// Plain concatenation with no separator, so ("U", "7", "9") gives "U79". End order
        /// matters, which is why DoesAssociationExist tries both orders.
        /// </summary>
        private static string CreateAssociationKey(string associationUid, string end1, string end2)
        {
            return associationUid + end1 + end2;
        }
    }
}

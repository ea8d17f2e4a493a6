/*
 * Base for SQLite entity tables whose rows carry id, parentid, collectionuid, created,
 * lastmodified, content, url and undologid columns. The constructor builds one fixed WHERE
 * fragment that scopes rows either to one collection and parent or to the whole table. Every
 * query, update and delete here appends that fragment, except the parent lookup, which matches by
 * id only. The fragment always excludes rows with a non-null undologid. Insert and update commands
 * are created lazily, prepared once and reused; their connection reference is cleared after each
 * successful run and reattached on the next call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using Selsatia.BaseSystem.Data;
using Selsatia.BaseSystem.ExtensionMethods;
using Selsatia.BaseSystem.Helper;
using Selsatia.BaseSystem.Repository;
using log4net;

namespace Selsatia.Service.Configuration.Data
{
    public class SqliteEntityRepositoryBase
    {
        /// <summary>
        /// Fixed at construction and pasted into the SQL text of each query, so the values it holds
        /// are quoted literals rather than bound parameters.
        /// </summary>
        protected readonly string WhereClause;
        protected readonly string TableName;
        /// <summary>
        /// Left null by the table-wide constructor, in which case inserts bind NULL for
        /// collectionuid and parentid.
        /// </summary>
        protected readonly string CollectionUid;
        protected readonly EntityKey ParentId;
        /// <summary>
        /// Neither opened nor disposed by this class; the repository only uses the connection it is
        /// given.
        /// </summary>
        protected readonly IDbConnection Connection;

        protected static readonly ILog Log = EnUsLogManager.GetLogger(typeof(SqliteEntityRepositoryBase));

        /// <summary>
        /// Cached and prepared on first use and shared by both InsertRow overloads, which rebind
        /// its values on every call.
        /// </summary>
        private IDbCommand insertCommand;
        private IDbCommand updateCommand;

        /// <summary>
        /// CollectionUid and ParentId must be assigned before BuildWhereForCollectionView runs,
        /// because that method reads them.
        /// </summary>
        protected SqliteEntityRepositoryBase(IDbConnection connection, string tableName, string collectionUid, EntityKey parentId)
        {
            Connection = connection;
            TableName = tableName;
            CollectionUid = collectionUid;
            ParentId = parentId;

            WhereClause = BuildWhereForCollectionView();
        }

        /// <summary>
        /// Leaves collection and parent unset, so queries see every row of the table that has no
        /// undo log id.
        /// </summary>
        protected SqliteEntityRepositoryBase(IDbConnection connection, string tableName)
        {
            Connection = connection;
            TableName = tableName;

            WhereClause = BuildWhereForTableWideView();
        }

        /// <summary>
        /// Setup the command with the given parameters and command text.
        /// </summary>
        /// <param name="connection">The database connection to be used.</param>
        /// <param name="commandText">The SQL command text to associate.</param>
        /// <param name="names">Declarations of the fields in the text, e.g. 'id' for '@id' declaration in text.</param>
        /// <returns>The command initialized.</returns>
        public static IDbCommand PrepareCommand(IDbConnection connection, string commandText, params string[] names)
        {
            // The parameters get names but no values. Callers fill them later with
            // SetParameterValues, in the same order as names.
            var command = connection.CreateCommand();
            command.CommandType = CommandType.Text;
            command.CommandText = commandText; // e.g. "INSERT INTO test (text, website) VALUES (@text, @web)"

            foreach (var n in names)
            {
                var param = command.CreateParameter();
                param.ParameterName = "@" + n;
                command.Parameters.Add(param);
            }

            // Prepared before any values are set, so the command can be run repeatedly with new
            // values.
            command.Prepare();

            return command;
        }

        /// <summary>
        /// Setup the command with the given parameters and command text.
        /// </summary>
        /// <param name="command">The command object to be setup.</param>
        /// <param name="names">Declarations of the fields in the text, e.g. 'id' for '@id' declaration in text.</param>
        public static void CreateParameter(IDbCommand command, params string[] names)
        {
            // Does the same as the parameter step of PrepareCommand but leaves the command text
            // and preparation to the caller.
            foreach (var n in names)
            {
                var param = command.CreateParameter();
                param.ParameterName = "@" + n;
                command.Parameters.Add(param);
            }
        }

        /// <summary>
        /// Setup the given command objects parameter with the given values. The count of parameters and values
        /// needs to match.
        /// </summary>
        /// <param name="command">The command which parameter have to be set.</param>
        /// <param name="values">The values to set the parameters with.</param>
        public static void SetParameterValues(IDbCommand command, params object[] values)
        {
            // Assigns values by position, not by name: values[0] goes to the first parameter
            // added. Passing more values than there are parameters fails on the index, and passing
            // fewer leaves the remaining parameters with their previous values.
            for (var j = 0; j < values.Length; j++)
            {
                ((IDataParameter)command.Parameters[j]).Value = values[j];
            }
        }

        public IEnumerable<EntityKey> GetEntityIds()
        {
            // This is an iterator, so the command runs only when the sequence is enumerated. The
            // reader stays open until enumeration ends or the enumerator is disposed, and the
            // connection must stay usable for that whole time.
            using (var selectCommand = CreateSelectAllCollectionIdsCommand())
            {
                using (var reader = selectCommand.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new EntityKeyString(reader.GetString(0));
                    }
                }
            }
        }

        /// <summary>
        /// Delete all entities in the coollection.
        /// </summary>
        /// <remarks>The method does NOT roll back, when a media exception occurs.</remarks>
        public void Delete()
        {
            // Removes only the rows that match WhereClause: the current collection and parent or,
            // for a table-wide view, every row without an undo log id.
            using (var command = CreateDeleteCommand())
            {
                var rows = command.ExecuteNonQuery();
                Log.DebugFormat("DELETEed {0} rows", rows);
            }
        }

        /// <summary>
        /// Deletes an entity with the specified id, if it exists.
        /// </summary>
        public void DeleteById(EntityKey id)
        {
            using (var command = CreateDeleteByIdCommand(id))
            {
                // Zero affected rows is not treated as an error; the count is only logged.
                var rows = command.ExecuteNonQuery();
                Log.DebugFormat("DELETE {0}: affected rows={1}", id.Value, rows);
            }
        }

        public int EntityCount()
        {
            var count = 0;

            using (var command = CreateSelectEntityCountCommand())
            {
                using (var reader = command.ExecuteReader())
                {
                    // COUNT returns a row even when nothing matches, so count ends up 0 exactly
                    // when the filter matches no ids.
                    if (reader.Read())
                    {
                        count = reader.GetInt32(0);
                    }
                }
            }

            return count;
        }

        /// <summary>
        /// Determines whether the specified id exists.
        /// </summary>
        /// <param name="id">The id of the entity.</param>
        public bool Exists(EntityKey id)
        {
            if (id == null)
            {
                throw new ArgumentNullException("id");
            }

            object created;
            using (var command = CreateExistsCommand(id))
            {
                // ExecuteScalar returns null when no row matches. A matching row whose created
                // column is NULL comes back as DBNull, not null, and still counts as existing.
                created = command.ExecuteScalar();
            }

            return created != null;
        }

        /// <summary>
        /// Get a string representation of a entities parent uid.
        /// If the entity has no parent <c>string.Empty</c> will be returned.
        /// </summary>
        public string GetParentId(EntityKey entityKey)
        {
            var parentUid = string.Empty;

            // Unlike the other queries, this one ignores WhereClause, so it finds a row in any
            // collection, including undo-logged rows. Both a missing row and a NULL parentid give
            // string.Empty.
            using (var command = CreateGetParentIdCommand(entityKey))
            {
                using (var reader = command.ExecuteReader())
                {
                    if (reader.Read())
                    {
                        if (!reader.IsDBNull(0))
                        {
                            parentUid = reader.GetString(0);
                        }
                    }
                }
            }

            return parentUid;
        }

        protected string GetContentById(EntityKey id)
        {
            // Stays null when no row matches. GetString below expects the column to hold text.
            string content = null;

            using (var command = CreateSelectContentByIdCommand(id))
            {
                using (var reader = command.ExecuteReader())
                {
                    if (reader.Read())
                    {
                        content = reader.GetString(0);
                    }
                }
            }

            return content;
        }

        protected Stream GetContentAsStreamById(EntityKey id)
        {
            using (var command = CreateSelectContentByIdCommand(id))
            {
                using (var reader = command.ExecuteReader())
                {
                    // The content column is cast directly to byte[], so it must hold a blob.
                    // Unlike GetContentById, a missing row throws instead of returning null.
                    if (reader.Read())
                    {
                        return new MemoryStream((byte[])reader[0]);
                    }
                    throw new ObjectCacheException(ObjectCacheException.ExceptionReason.ResourceNotFound);
                }
            }
        }

        protected IDbCommand CreateSelectContentByIdCommand(EntityKey primaryId)
        {
            var command = Connection.CreateCommand();

            command.CommandType = CommandType.Text;
            // The table name and WhereClause are formatted into the SQL text, while the id is
            // bound as @id.
            command.CommandText = string.Format("SELECT content FROM {0} WHERE (id=@id AND {1})", TableName, WhereClause);

            var idParam = command.CreateParameter();
            idParam.ParameterName = "@id";
            idParam.Value = primaryId.Value;
            command.Parameters.Add(idParam);

            return command;
        }

        protected IDbCommand CreateSelectByIdCommand(EntityKey primaryId)
        {
            var command = Connection.CreateCommand();

            command.CommandType = CommandType.Text;
            // Callers read columns by index in this order: created, lastmodified, url,
            // collectionuid, parentid, content.
            command.CommandText = string.Format("SELECT created,lastmodified,url,collectionuid,parentid,content FROM {0} WHERE (id=@id AND {1})", TableName, WhereClause);

            var idParam = command.CreateParameter();
            idParam.ParameterName = "@id";
            idParam.Value = primaryId.Value;
            command.Parameters.Add(idParam);

            return command;
        }

        protected IDbCommand CreateSelectEntitiesWithoutContentCommand()
        {
            var command = Connection.CreateCommand();

            command.CommandType = CommandType.Text;
            // Returns id first, then the same columns as the by-id select, without content.
            command.CommandText = string.Format("SELECT id, created, lastmodified, url, collectionuid, parentid FROM {0} WHERE ({1})", TableName, WhereClause);

            return command;
        }

        protected IDbCommand CreateSelectEntitiesCommand()
        {
            var command = Connection.CreateCommand();

            command.CommandType = CommandType.Text;
            // Returns id at index 0, followed by the six columns of CreateSelectByIdCommand.
            command.CommandText = string.Format("SELECT id, created, lastmodified, url, collectionuid, parentid, content FROM {0} WHERE {1}", TableName, WhereClause);

            return command;
        }

        /// <summary>
        /// Creates a custom select command with the given where clause.
        /// </summary>
        /// <param name="where">The condition to use.</param>
        /// <returns>A initialized DB command.</returns>
        protected IDbCommand CreateSelectEntitiesCommand(string where)
        {
            var command = Connection.CreateCommand();

            command.CommandType = CommandType.Text;
            // The caller's condition replaces WhereClause entirely, so collection and parent
            // scoping are lost and only the undo-log filter is added back. The condition is
            // inserted verbatim, so it must already be valid SQL with any literals quoted.
            command.CommandText = string.Format("SELECT id, created, lastmodified, url, collectionuid, parentid, content FROM {0} WHERE ({1}) AND undologid ISNULL", TableName, where);

            return command;
        }

        protected void InsertRow(string id, Uri url, DateTime createdDate, string content)
        {
            try
            {
                // A zero row count and a provider exception both end in an ObjectCacheException.
                // The zero-count exception is thrown inside the try block, so it surfaces as the
                // inner exception of a second ObjectCacheException.
                if (CreateInsertCommand(id, createdDate, url, content).ExecuteNonQuery() < 1)
                {
                    throw new ObjectCacheException(
                        string.Format("Entry '{0}:{1}' could not be inserted in SQLite database!", id, url));
                }
            }
            catch (Exception e)
            {
                throw new ObjectCacheException(string.Format("Entry '{0}:{1}' could not be inserted in SQLite database!", id, url), e);
            }
            // Reached only on success; the parameterless CreateInsertCommand reattaches Connection
            // on the next call.
            insertCommand.Connection = null; // remove ref to connection
        }

        protected void InsertRow(string id, Uri url, DateTime createdDate, Stream content)
        {
            // The stream is turned into a byte array through AsByteArray and bound as binary
            // content.
            var data = content.AsByteArray();

            // Unlike the string overload, provider exceptions pass through here without being
            // wrapped.
            if (CreateInsertCommand(id, createdDate, url, data).ExecuteNonQuery() < 1)
            {
                throw new ObjectCacheException(string.Format("Entry could not be inserted in SQLite database!"));
            }
            insertCommand.Connection = null; // remove ref to connection
        }

        protected void UpdateRow(EntityKey id, DateTime lastModified, string content)
        {
            // Zero affected rows throws ResourceNotFound. This happens for a wrong id, a row in
            // another collection or under another parent, or an undo-logged row.
            if (CreateUpdateCommand(id, lastModified, content).ExecuteNonQuery() < 1)
            {
                throw new ObjectCacheException(ObjectCacheException.ExceptionReason.ResourceNotFound);
            }
            updateCommand.Connection = null; // remove ref to connection
        }

        protected void UpdateRow(EntityKey id, DateTime lastModified, Stream content)
        {
            var data = content.AsByteArray();

            // Follows the same rules as the string overload and differs only in the content type.
            if (CreateUpdateCommand(id, lastModified, data).ExecuteNonQuery() < 1)
            {
                throw new ObjectCacheException(ObjectCacheException.ExceptionReason.ResourceNotFound);
            }
            updateCommand.Connection = null; // remove ref to connection
        }

        protected string BuildWhereForCollectionView()
        {
            // For CollectionUid "c1" and ParentId "p'7" the result is "parentid='p''7' AND
            // collectionuid='c1' AND undologid ISNULL". With both values null it is "parentid
            // ISNULL AND undologid ISNULL", so such a view sees only rows that have no parent.
            // Single quotes are doubled because the values are inlined into the SQL text.
            var where = BuildWhereForTableWideView();

            // if the collection id is not null the collection container will be returned
            if (CollectionUid != null)
            {
                where = "collectionuid='" + CollectionUid.Replace("'", "''") + "' AND " + where;
            }

            // if the filter string is not null return only the childs of the given PREFIX Id
            where = "parentid" + (ParentId != null ? string.Format("='{0}'", Convert.ToString(ParentId.Value).Replace("'", "''")) : " ISNULL") + " AND " + where;
            return where;
        }

        protected string BuildWhereForTableWideView()
        {
            return "undologid ISNULL"; // the 'undologid' column must be 'NULL'
        }

        private IDbCommand CreateSelectAllCollectionIdsCommand()
        {
            var command = Connection.CreateCommand();

            command.CommandType = CommandType.Text;
            command.CommandText = string.Format("SELECT id FROM {0} WHERE ({1})", TableName, WhereClause);

            return command;
        }

        private IDbCommand CreateDeleteCommand()
        {
            var command = Connection.CreateCommand();

            command.CommandType = CommandType.Text;
            command.CommandText = string.Format("DELETE FROM {0} WHERE ({1});", TableName, WhereClause);

            return command;
        }

        private IDbCommand CreateDeleteByIdCommand(EntityKey primaryId)
        {
            var command = Connection.CreateCommand();

            command.CommandType = CommandType.Text;
            command.CommandText = string.Format("DELETE FROM {0} WHERE (id=@id AND {1});", TableName, WhereClause);

            var idParam = command.CreateParameter();
            idParam.ParameterName = "@id";
            idParam.Value = primaryId.Value;
            command.Parameters.Add(idParam);

            return command;
        }

        private IDbCommand CreateSelectEntityCountCommand()
        {
            var command = Connection.CreateCommand();

            command.CommandType = CommandType.Text;
            command.CommandText = string.Format("SELECT COUNT(id) FROM {0} WHERE ({1});", TableName, WhereClause);

            return command;
        }

        private IDbCommand CreateExistsCommand(EntityKey id)
        {
            var command = Connection.CreateCommand();

            command.CommandType = CommandType.Text;
            command.CommandText = string.Format("SELECT created FROM {0} WHERE (id = @id AND {1});", TableName, WhereClause);

            var idParam = command.CreateParameter();
            idParam.ParameterName = "@id";
            idParam.Value = id.Value;
            command.Parameters.Add(idParam);

            return command;
        }

        private IDbCommand CreateGetParentIdCommand(EntityKey primaryId)
        {
            var command = Connection.CreateCommand();

            command.CommandType = CommandType.Text;
            command.CommandText = string.Format("SELECT parentid FROM {0} WHERE (id=@id)", TableName);

            var idParam = command.CreateParameter();
            idParam.ParameterName = "@id";
            idParam.Value = primaryId.Value;
            command.Parameters.Add(idParam);

            return command;
        }

        private void CreateInsertCommand()
        {
            // Built once per instance; later calls only reattach Connection, which InsertRow
            // clears after each success.
            if (insertCommand == null)
            {
                insertCommand = Connection.CreateCommand();

                insertCommand.CommandType = CommandType.Text;
                insertCommand.CommandText =
                    "INSERT INTO " + TableName +
                    " (id, parentid, created, lastmodified, content, collectionuid, url) VALUES (@id, @parentid, @created, @lastmodified, @content, @collectionuid, @url)";

                // The parameters are listed in the order id, parentid, created, lastmodified,
                // collectionuid, content, url, which differs from the column order in the SQL. The
                // SQL matches them by name, but SetParameterValues fills them in this list order,
                // so content sits at index 5.
                CreateParameter(insertCommand, "id", "parentid", "created", "lastmodified", "collectionuid", "content", "url");

                insertCommand.Prepare();
            }
            else
            {
                insertCommand.Connection = Connection; // refresh the connection
            }
        }

        private IDbCommand CreateInsertCommand(string id, DateTime created, Uri url, string content)
        {
            CreateInsertCommand();

            ((IDataParameter)insertCommand.Parameters[5]).DbType = DbType.String;

            // Parameter 5 is content, and its DbType is switched on each call because the cached
            // command serves both text and binary inserts. created is passed twice, so a new row's
            // lastmodified equals its creation time.
            SetParameterValues(insertCommand, id, ParentId?.Value, created, created, CollectionUid, content, url.ToString());

            return insertCommand;
        }

        private IDbCommand CreateInsertCommand(string id, DateTime created, Uri url, byte[] content)
        {
            CreateInsertCommand();

            ((IDataParameter)insertCommand.Parameters[5]).DbType = DbType.Binary;

            // Binds values exactly as the string overload does, except that content is flagged as
            // Binary.
            SetParameterValues(insertCommand, id, ParentId?.Value, created, created, CollectionUid, content, url.ToString());

            return insertCommand;
        }

        private IDbCommand CreateUpdateCommand(EntityKey primaryId, DateTime lastModified, string content)
        {
            // String content is encoded as UTF-8 and goes through the binary path, so it is
            // written as a blob.
            return CreateUpdateCommand(primaryId, lastModified, System.Text.Encoding.UTF8.GetBytes(content));
        }

        private IDbCommand CreateUpdateCommand(EntityKey primaryId, DateTime lastModified, byte[] content)
        {
            // Created and prepared only once, with WhereClause baked into the text; WhereClause is
            // readonly, so that text stays in line with the other queries.
            if (updateCommand == null)
            {
                updateCommand = Connection.CreateCommand();

                updateCommand.CommandType = CommandType.Text;
                updateCommand.CommandText = "UPDATE " + TableName +
                                            " SET lastmodified=@lastmodified, content=@content WHERE (id=@id AND " + WhereClause + ")";

                CreateParameter(updateCommand, "id", "lastmodified", "content");

                updateCommand.Prepare();
            }
            else
            {
                updateCommand.Connection = Connection; // refresh the connection
            }
            ((IDataParameter)updateCommand.Parameters[2]).DbType = DbType.Binary;

            // The parameters are id, lastmodified and content, in that order; content at index 2
            // is always bound as Binary.
            SetParameterValues(updateCommand, primaryId.Value, lastModified, content);

            return updateCommand;
        }
    }
}

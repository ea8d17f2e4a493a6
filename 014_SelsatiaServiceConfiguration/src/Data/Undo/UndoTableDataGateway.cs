using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Selsatia.BaseSystem.Data;

namespace Selsatia.Service.Configuration.Data.Undo
{
    /// <summary>
    /// The SQL commands of the undo repository on the undo log, undo step, entity backup, entity
    /// and association tables. Every value goes in as a parameter.
    /// </summary>
    public class UndoTableDataGateway
    {
        private static readonly string Main = SqliteSqlDefinitions.MainEntityTableName;
        private static readonly string MainUndo = SqliteSqlDefinitions.MainUndoTableName;
        private static readonly string Association = SqliteSqlDefinitions.MainEntityAssociationTableName;
        private static readonly string UndoLog = SqliteSqlDefinitions.UndoLogTableName;
        private static readonly string UndoStep = SqliteSqlDefinitions.UndoStepTableName;

        private readonly IDbConnection connection;

        public UndoTableDataGateway(IDbConnection connection)
        {
            this.connection = connection;
        }

        public IDbCommand CreateDeleteUndoLogEntryCommand(string undoLogId) =>
            Create($"DELETE FROM {UndoLog} WHERE id=@id", "id", undoLogId);

        public IDbCommand CreateDeleteMainEntitiesByUndoLogEntryCommand(string undoLogId) =>
            Create($"DELETE FROM {Main} WHERE undologid=@id", "id", undoLogId);

        public IDbCommand CreateDeleteAssocByUndoLogEntryCommand(string undoLogId) =>
            Create($"DELETE FROM {Association} WHERE undologid=@id", "id", undoLogId);

        public IDbCommand CreateInsertUndoLogEntryCommand(string id, DateTime created, DateTime lastModified, bool undoable, string parentId, string url) =>
            Create($"INSERT INTO {UndoLog} (id, undoable, parentid, created, lastmodified, url) VALUES (@id, @undoable, @parentid, @created, @lastmodified, @url)",
                "id", id, "undoable", undoable.ToString(), "parentid", parentId, "created", created, "lastmodified", lastModified, "url", url);

        public IDbCommand SelectUndoLogEntryRowId(string id) =>
            Create($"SELECT rowid FROM {UndoLog} WHERE id=@id", "id", id);

        public IDbCommand CreateUpdateUndoLogEntryCommand(string id, bool undoable, DateTime lastModified, EntityKey changeLogEntryId) =>
            Create($"UPDATE {UndoLog} SET undoable=@undoable, lastmodified=@lastmodified, changelogid=@changelogid WHERE id=@id",
                "id", id, "undoable", undoable.ToString(), "lastmodified", lastModified, "changelogid", changeLogEntryId?.Value);

        public IDbCommand CreateEntityBackupInMainUndoTableCommand(string undoStepId, string entityId) =>
            Create($"INSERT INTO {MainUndo} (undostepid, id, url, parentid, collectionuid, created, lastmodified, content) SELECT @undostepid, id, url, parentid, collectionuid, created, lastmodified, content FROM {Main} WHERE id=@id",
                "undostepid", undoStepId, "id", entityId);

        public IDbCommand CreateUpdateEntityWithUndoLogIdCommand(string entityId, EntityCategory category, string undoLogId) =>
            Create($"UPDATE {(category == EntityCategory.Assoc ? Association : Main)} SET undologid=@undologid WHERE id=@id", "id", entityId, "undologid", undoLogId);

        public IDbCommand CreateUpdateMainEntitiesWithUndoLogIdCommand(IEnumerable<string> entityIds, string undoLogId)
        {
            var ids = entityIds.ToList();
            var command = Create($"UPDATE {Main} SET undologid=@undologid WHERE id IN ({string.Join(",", ids.Select((id, i) => "@id" + i))})", "undologid", undoLogId);
            for (var i = 0; i < ids.Count; i++)
            {
                AddParameter(command, "id" + i, ids[i]);
            }

            return command;
        }

        /// <summary>
        /// Columns: id, sequence number, undoable, parent id, change log id, change log content,
        /// created, last modified, url; oldest first.
        /// </summary>
        public IDbCommand CreateSelectUndoLogWithJoinToChangeLogTableCommand() =>
            Create($"SELECT u.id, u.rowid, u.undoable, u.parentid, u.changelogid, c.content, u.created, u.lastmodified, u.url FROM {UndoLog} AS u LEFT JOIN {Main} AS c ON c.id = u.changelogid ORDER BY u.rowid");

        /// <summary>
        /// Columns: id, id1, url1, id2, url2, association uid, removable, sort index 1 and 2.
        /// </summary>
        public IDbCommand CreateSelectCommandThatFindsAssociationsByUndoLogId(string undoLogId) =>
            Create($"SELECT a.id, a.id1, m1.url, a.id2, m2.url, a.associationuid, a.removable, a.sortindex1, a.sortindex2 FROM {Association} AS a INNER JOIN {Main} AS m1 ON m1.id = a.id1 INNER JOIN {Main} AS m2 ON m2.id = a.id2 WHERE a.undologid=@id",
                "id", undoLogId);

        public IDbCommand CreateSelectUndoLogEntityIdsCommand() =>
            Create($"SELECT id FROM {UndoLog}");

        public IDbCommand UpdateMainEntityCommand(string id, string parentId, string collectionUid, DateTime created, DateTime lastModified, byte[] content, string url) =>
            Create($"UPDATE {Main} SET parentid=@parentid, collectionuid=@collectionuid, created=@created, lastmodified=@lastmodified, content=@content, url=@url WHERE id=@id",
                "id", id, "parentid", parentId, "collectionuid", collectionUid, "created", created, "lastmodified", lastModified, "content", content, "url", url);

        public IDbCommand UpdateMainUndoEntityCommand(string undoStepId, string id, string parentId, string collectionUid, DateTime created, DateTime lastModified, byte[] content, string url) =>
            Create($"UPDATE {MainUndo} SET id=@id, parentid=@parentid, collectionuid=@collectionuid, created=@created, lastmodified=@lastmodified, content=@content, url=@url WHERE undostepid=@undostepid",
                "undostepid", undoStepId, "id", id, "parentid", parentId, "collectionuid", collectionUid, "created", created, "lastmodified", lastModified, "content", content, "url", url);

        public IDbCommand CreateInsertUndoStepCommand(string id, string undoLogId, string action, string type, string entityId) =>
            Create($"INSERT INTO {UndoStep} (id, undologid, action, type, entityid) VALUES (@id, @undologid, @action, @type, @entityid)",
                "id", id, "undologid", undoLogId, "action", action, "type", type, "entityid", entityId);

        /// <summary>
        /// Columns: undo step id, id, parent id, collection uid, created, last modified, content, url.
        /// </summary>
        public IDbCommand SelectMainUndoData(string undoStepId) =>
            Create($"SELECT undostepid, id, parentid, collectionuid, created, lastmodified, content, url FROM {MainUndo} WHERE undostepid=@id", "id", undoStepId);

        /// <summary>
        /// Columns: id, parent id, collection uid, created, last modified, content, url, undo log id.
        /// </summary>
        public IDbCommand SelectMainEntityData(string entityId) =>
            Create($"SELECT id, parentid, collectionuid, created, lastmodified, content, url, undologid FROM {Main} WHERE id=@id", "id", entityId);

        /// <summary>
        /// Columns: id, undo log id, action, type, entity id; in the order they were written.
        /// </summary>
        public IDbCommand CreateSelectUndoStepByUndoLogIdCommand(string undoLogId) =>
            Create($"SELECT id, undologid, action, type, entityid FROM {UndoStep} WHERE undologid=@id ORDER BY rowid", "id", undoLogId);

        public IDbCommand CreateSelectLastModifiedValueCommand(string entityId, EntityCategory category) =>
            Create($"SELECT lastmodified FROM {Main} WHERE id=@id", "id", entityId);

        private IDbCommand Create(string commandText, params object[] namesAndValues)
        {
            var command = connection.CreateCommand();
            command.CommandType = CommandType.Text;
            command.CommandText = commandText;
            for (var i = 0; i < namesAndValues.Length; i += 2)
            {
                AddParameter(command, (string)namesAndValues[i], namesAndValues[i + 1]);
            }

            return command;
        }

        private static void AddParameter(IDbCommand command, string name, object value)
        {
            var parameter = command.CreateParameter();
            parameter.ParameterName = "@" + name;
            parameter.Value = value ?? DBNull.Value;
            command.Parameters.Add(parameter);
        }
    }
}

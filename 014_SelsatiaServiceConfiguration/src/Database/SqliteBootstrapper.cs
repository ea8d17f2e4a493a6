/*
 * Creates or upgrades the SQLite configuration database at a file path. Initialize takes one of
 * three paths. An existing file that passes the version check is upgraded in place by adding
 * missing columns and indexes, with an optional vacuum. A file that fails the check is handed to
 * the version validator to move aside, and a passing file is deleted when overwriting is
 * requested; in both cases, as for a missing file, the full schema is then built. Schema building
 * opens one connection and points the shared command field at a command on it, so every Create
 * helper runs on that connection and may only be called inside that block.
 */
using System;
using System.Data.SQLite;
using System.Globalization;
using System.IO;
using Selsatia.BaseSystem.Data;
using Selsatia.BaseSystem.Helper;
using Selsatia.Service.Configuration.Database.Trigger.Factory;
using Selsatia.Service.Configuration.Data;
using log4net;

namespace Selsatia.Service.Configuration.Database
{
    public class SqliteBootstrapper : IDatabaseBootstrapper
    {
        #region static fields

        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof (SqliteBootstrapper));
        /// <summary>
        /// Passed to CheckDbVersion for an existing file and inserted into the version table of
        /// every newly built database.
        /// </summary>
        private const int Dbversion = 6;

        #endregion

        #region fields

        /// <summary>
        /// Built once from the path, e.g. "data/config.db" gives "Data
        /// Source=data/config.db;Version=3;"; every connection this class opens uses it.
        /// </summary>
        private readonly string dataSource;
        private readonly string filePath;
        private readonly IDbVersionValidator versionValidator;

        //Fields
        private SQLiteCommand command;

        #endregion

        #region constructors and destructors

        public SqliteBootstrapper(string filePath, IDbVersionValidator versionValidator)
        {
            // Only null or empty is rejected; any other path is used as given in the connection
            // string and in the file and directory calls.
            if (string.IsNullOrEmpty(filePath))
                throw new ArgumentException("filePath");
            dataSource = string.Format(CultureInfo.InvariantCulture, "Data Source={0};Version=3;", filePath);
            this.filePath = filePath;
            this.versionValidator = versionValidator;
        }

        #endregion

        #region indexers

        #endregion

        #region properties

        #endregion

        #region implicit and explicit interface implementations

        /// <summary>
        /// overwriteExisting matters only when the file exists and its version passes, and
        /// executeVacuum only on the in-place upgrade path; on every other path both flags are
        /// ignored.
        /// </summary>
        public void Initialize(bool overwriteExisting = false, bool executeVacuum = false)
        {
            if (File.Exists(filePath))
            {
                // A failing check moves the file away through the validator and then falls through
                // to building a fresh schema below.
                var versionIsValid = versionValidator.CheckDbVersion(dataSource, Dbversion);
                if (!versionIsValid)
                {
                    Log.Debug("Moving database to backup folder");
                    versionValidator.MoveDbToBackupFolder();
                }
                else
                {
                    // Deleting the file lets the schema build below start from an empty database
                    // instead of meeting existing tables.
                    if (overwriteExisting)
                    {
                        File.Delete(filePath);
                    }
                    else
                    {
                        // The presence of sortindex1 is taken to mean that both sort columns
                        // exist; when it is missing, both are added and existing rows get null in
                        // them.
                        if (!HasColumn(SqliteSqlDefinitions.MainEntityAssociationTableName, "sortindex1"))
                        {
                            AddColumn(SqliteSqlDefinitions.MainEntityAssociationTableName, "sortindex1");
                            AddColumn(SqliteSqlDefinitions.MainEntityAssociationTableName, "sortindex2");
                        }
                        if (executeVacuum)
                        {
                            Log.Debug("Executing database vacuum");
                            ExecutueVacuum();
                        }
                        // Every index statement here uses IF NOT EXISTS, so running it on each
                        // in-place open is harmless; the return then skips the schema build.
                        AddIndexesIfNotExist();
                        return;
                    }
                }
            }
            else
            {
                // A bare file name gives an empty directory path, so no directory is created and
                // the file is resolved against the working directory.
                var directoryPath = Path.GetDirectoryName(filePath);
                if (!string.IsNullOrEmpty(directoryPath) && !Directory.Exists(directoryPath))
                {
                    Log.Debug("Creating database directory " + directoryPath);
                    Directory.CreateDirectory(directoryPath);
                }
            }

            // Opening the connection creates the database file when it is absent; every statement
            // of the schema build runs on this one connection.
            using (var conn = new SQLiteConnection(dataSource))
            {
                Log.Debug("Creating database");
                conn.Open();
                // Assigning the new command to the field is what lets the parameterless helpers
                // reach this connection; the field still points at the command after the using
                // block disposes it.
                using (var cmd = command = new SQLiteCommand(conn))
                {
                    // The factory is bound to the same open connection, so the trigger statements
                    // join the rest of the schema build.
                    SqliteDbTriggerFactory dbTriggerFactory = new SqliteDbTriggerFactory(conn);

                    // Tables follow their references: the main table first, then the association
                    // table and the undo log pointing at it, the undo step pointing at the undo
                    // log, and the main undo table pointing at the undo step.
                    CreateMainTable(SqliteSqlDefinitions.MainEntityTableName);
                    CreateEntityAssociationTable(SqliteSqlDefinitions.MainEntityAssociationTableName,
                                                 SqliteSqlDefinitions.MainEntityTableName);

                    CreateParentIdIndex(SqliteSqlDefinitions.MainEntityTableName);
                    CreateIndex(SqliteSqlDefinitions.MainEntityAssociationTableName, "id1");
                    CreateIndex(SqliteSqlDefinitions.MainEntityAssociationTableName, "id2");
                    CreateUndoLogIdIndex(SqliteSqlDefinitions.MainEntityTableName);
                    CreateUndoLogIdIndex(SqliteSqlDefinitions.MainEntityAssociationTableName);
                    CreateCollectionUidIndex(SqliteSqlDefinitions.MainEntityTableName);

                    CreateUndoLogTable(SqliteSqlDefinitions.UndoLogTableName,
                                       SqliteSqlDefinitions.MainEntityTableName);

                    CreateUndoStepTable(SqliteSqlDefinitions.UndoStepTableName,
                                        SqliteSqlDefinitions.UndoLogTableName);

                    CreateUndoLogIdIndex(SqliteSqlDefinitions.UndoStepTableName);

                    CreateMainUndoTable(SqliteSqlDefinitions.MainUndoTableName,
                                        SqliteSqlDefinitions.UndoStepTableName);

                    // On a fresh database this leaves Dbversion as the table's only row.
                    CreateVersionTable(SqliteSqlDefinitions.VersionTableName);

                    //Index for desired Id
                    CreateIdIndex(SqliteSqlDefinitions.MainEntityTableName);
                    // AddIndexesIfNotExist issues these same id, parentid and undostepid index
                    // statements under the same names, so on an upgraded file they are skipped
                    // when already present.
                    CreateIdIndex(SqliteSqlDefinitions.MainUndoTableName);
                    CreateIdIndex(SqliteSqlDefinitions.UndoLogTableName);
                    CreateIdIndex(SqliteSqlDefinitions.UndoStepTableName);
                    CreateIndexParentId(SqliteSqlDefinitions.UndoLogTableName);
                    CreateIndex(SqliteSqlDefinitions.MainUndoTableName, "undostepid");
                    // The trigger comes after the main and association tables that its statements
                    // name, and its SQL runs on conn through Create.
                    dbTriggerFactory.CreateUndoLogIdRecursiveTrigger().Create();
                }
                conn.Close();
            }
        }

        /// <summary>
        /// Runs VACUUM on a connection of its own, rebuilding the database file; it does not touch
        /// the shared command field.
        /// </summary>
        private void ExecutueVacuum()
        {
            using (var conn = new SQLiteConnection(dataSource))
            {
                conn.Open();
                using (var cmd = new SQLiteCommand(conn))
                {
                    cmd.CommandText = "VACUUM;";
                    cmd.ExecuteNonQuery();
                }
            }
        }

        #endregion

        #region methods

        /// <summary>
        /// parentid references id in the same table with cascading delete, so rows form a tree in
        /// which removing a parent row removes its children whenever SQLite enforces foreign keys;
        /// undologid carries no constraint.
        /// </summary>
        private void CreateMainTable(string tableName)
        {
            command.CommandText = String.Format(
                "CREATE TABLE IF NOT EXISTS {0} (" +
                "id VARCHAR(36) NOT NULL PRIMARY KEY, " +
                "url TEXT," +
                "parentid VARCHAR(36), " +
                "collectionuid VARCHAR(4), " +
                "created TEXT, " +
                "lastmodified TEXT, " +
                "content BLOB, " +
                "undologid VARCHAR(36), " +
                "CONSTRAINT FK_main_parentid_id FOREIGN KEY (parentid) REFERENCES {0}(id) ON DELETE CASCADE" +
                ");", tableName);
            command.ExecuteNonQuery();
        }

        /// <summary>
        /// Keyed by undostepid, so it holds at most one snapshot per undo step while the same
        /// entity id may appear under many steps; rows go with their undo step on cascade.
        /// </summary>
        private void CreateMainUndoTable(string tableName, string undoStepTable)
        {
            command.CommandText = String.Format(
                "CREATE TABLE IF NOT EXISTS {0} (" +
                "undostepid VARCHAR(36) NOT NULL PRIMARY KEY, " +
                "id VARCHAR(36) NOT NULL, " +
                "url TEXT," +
                "parentid VARCHAR(36), " +
                "collectionuid VARCHAR(4), " +
                "created TEXT, " +
                "lastmodified TEXT, " +
                "content BLOB, " +
                "CONSTRAINT FK_mainundo_stepid_id FOREIGN KEY (undostepid) REFERENCES {1}(id) ON DELETE CASCADE" +
                ");", tableName, undoStepTable);
            command.ExecuteNonQuery();
        }

        /// <summary>
        /// The parameter is cleared after the insert because the command is shared and the index
        /// statements that follow reuse it.
        /// </summary>
        private void CreateVersionTable(string tableName)
        {
            command.CommandText = String.Format(
                "CREATE TABLE IF NOT EXISTS {0} (" +
                "Dbversion VARCHAR(36) NOT NULL PRIMARY KEY);",
                tableName);
            command.ExecuteNonQuery();
            command.CommandText = String.Format(
                "INSERT INTO {0} (Dbversion) VALUES (@Dbversion)",
                SqliteSqlDefinitions.VersionTableName);
            var parameter = command.CreateParameter();
            parameter.ParameterName = "@Dbversion";
            parameter.Value = Dbversion;
            command.Parameters.Add(parameter);
            command.ExecuteNonQuery();
            command.Parameters.Clear();
        }

        /// <summary>
        /// Every undo log row must name an entity through parentid and is removed together with
        /// that entity on cascade.
        /// </summary>
        private void CreateUndoLogTable(string tableName, string mainTableName)
        {
            command.CommandText = String.Format(
                "CREATE TABLE IF NOT EXISTS {0} (" +
                "id VARCHAR(36) NOT NULL PRIMARY KEY, " +
                "undoable VARCHAR(1), " +
                "parentid VARCHAR(36) NOT NULL, " +
                "changelogid VARCHAR(36), " +
                "created TEXT, " +
                "lastmodified TEXT," +
                "url TEXT," +
                "CONSTRAINT FK_parentid_main_id FOREIGN KEY (parentid) REFERENCES {1}(id) ON DELETE CASCADE" +
                "); ", tableName, mainTableName);
            command.ExecuteNonQuery();
        }

        /// <summary>
        /// Steps hang off an undo log through undologid and cascade with it; entityid has no
        /// constraint.
        /// </summary>
        private void CreateUndoStepTable(string tableName, string undoLogTable)
        {
            command.CommandText = String.Format(
                "CREATE TABLE IF NOT EXISTS {0} (" +
                "id VARCHAR(36) NOT NULL PRIMARY KEY, " +
                "undologid VARCHAR(36), " +
                "action VARCHAR(6), " +
                "type VARCHAR(5), " +
                "entityid VARCHAR(36), " +
                "CONSTRAINT FK_undostep_undostep_undolog FOREIGN KEY (undologid) REFERENCES {1}(id) ON DELETE CASCADE" +
                ");", tableName, undoLogTable);
            command.ExecuteNonQuery();
        }

        /// <summary>
        /// The index name is the fixed "pid", and SQLite index names are unique per database, so
        /// this helper can index only one table; here that is the main table.
        /// </summary>
        private void CreateParentIdIndex(string tableName)
        {
            command.CommandText = string.Format(
                "CREATE INDEX IF NOT EXISTS pid ON {0}(parentid);", tableName);
            command.ExecuteNonQuery();
        }

        /// <summary>
        /// Unlike CreateParentIdIndex, the name includes the table, e.g. index_parentid_on_
        /// followed by the table name.
        /// </summary>
        private void CreateIndexParentId(string tableName)
        {
            command.CommandText = string.Format(
                "CREATE INDEX IF NOT EXISTS index_parentid_on_{0} ON {0}(parentid);",
                tableName);
            command.ExecuteNonQuery();
        }

        private void CreateUndoLogIdIndex(string tableName)
        {
            command.CommandText = String.Format(
                "CREATE INDEX IF NOT EXISTS index_undologid_on_{0} ON {0}(undologid);", tableName);
            command.ExecuteNonQuery();
        }

        private void CreateIdIndex(string tableName)
        {
            command.CommandText = String.Format(
                "CREATE INDEX IF NOT EXISTS index_id_on_{0} ON {0}(id);", tableName);
            command.ExecuteNonQuery();
        }

        private void CreateCollectionUidIndex(string tableName)
        {
            command.CommandText = String.Format(
                "CREATE INDEX IF NOT EXISTS index_collectionuid_on_{0} ON {0}(collectionuid);", tableName);
            command.ExecuteNonQuery();
        }

        /// <summary>
        /// The name is built from column and table: CreateIndex(association table, "id1") gives
        /// index_id1_on_ plus that table name, the same name AddIndexesIfNotExist uses, so neither
        /// creates a duplicate.
        /// </summary>
        private void CreateIndex(string tableName, string column)
        {
            command.CommandText = String.Format(
                "CREATE INDEX IF NOT EXISTS index_{1}_on_{0} ON {0}({1});", tableName, column);
            command.ExecuteNonQuery();
        }

        /// <summary>
        /// Each row links two main-table rows through id1 and id2, both cascading, so deleting
        /// either entity removes the link; the constraint names combine both table names.
        /// </summary>
        private void CreateEntityAssociationTable(string tableName, string associatedTableName)
        {
            command.CommandText = String.Format
                /*
                    created and lastmodified are not needed in the association table
                    since they are set in the main document
                */
                ("CREATE TABLE IF NOT EXISTS {0} (" +
                 "id VARCHAR(36) NOT NULL PRIMARY KEY, " +
                 "url TEXT NOT NULL," +
                 "id1 VARCHAR(36) NOT NULL, " +
                 "id2 VARCHAR(36) NOT NULL, " +
                 "associationuid VARCHAR(36) NOT NULL," +
                 "removable VARCHAR(5) NOT NULL,undologid VARCHAR(36), " +
                 "sortindex1 VARCHAR(36), " +
                 "sortindex2 VARCHAR(36), " +
                 "CONSTRAINT FK_{1}_id1_{0}_id FOREIGN KEY (id1) REFERENCES {1}(id) ON DELETE CASCADE," +
                 "CONSTRAINT FK_{1}_id2_{0}_id FOREIGN KEY (id2) REFERENCES {1}(id) ON DELETE CASCADE" +
                 ");",
                 tableName,
                 associatedTableName);
            command.ExecuteNonQuery();
        }

        private bool HasColumn(string tableName, string columnName)
        {
            var sql = string.Format("PRAGMA table_info({0})", tableName);
            using (var conn = new SQLiteConnection(dataSource))
            {
                conn.Open();
                using (var cmd = new SQLiteCommand(conn))
                {
                    cmd.CommandText = sql;
                    using (var reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            string name = reader.GetString(1);
                            if (name == columnName)
                                return true;
                        }
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// Uses its own connection; the new VARCHAR(36) column is null in existing rows, and the
        /// table and column names are formatted straight into the statement.
        /// </summary>
        private void AddColumn(string tableName, string columnName)
        {
            var sql = string.Format("ALTER TABLE {0} ADD COLUMN {1} VARCHAR(36)", tableName, columnName);
            using (var conn = new SQLiteConnection(dataSource))
            {
                conn.Open();
                using (var cmd = new SQLiteCommand(conn))
                {
                    cmd.CommandText = sql;
                    cmd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Re-points the shared command at a new connection so CreateIdIndex and the other helpers
        /// run on it; the first command text holds two CREATE INDEX statements run by one
        /// ExecuteNonQuery call.
        /// </summary>
        private void AddIndexesIfNotExist()
        {
            using (var conn = new SQLiteConnection(dataSource))
            {
                conn.Open();
                using (var cmd = command = new SQLiteCommand(conn))
                {
                    cmd.CommandText = string.Format(
                        "CREATE INDEX IF NOT EXISTS index_id1_on_{0} ON {0}(id1); " +
                        "CREATE INDEX IF NOT EXISTS index_id2_on_{0} ON {0}(id2);",
                        SqliteSqlDefinitions.MainEntityAssociationTableName);
                    cmd.ExecuteNonQuery();
                    //Index for desired id
                    CreateIdIndex(SqliteSqlDefinitions.MainEntityTableName);
                    CreateIdIndex(SqliteSqlDefinitions.MainUndoTableName);
                    CreateIdIndex(SqliteSqlDefinitions.UndoLogTableName);
                    CreateIdIndex(SqliteSqlDefinitions.UndoStepTableName);
                    CreateIndexParentId(SqliteSqlDefinitions.UndoLogTableName);
                    CreateIndex(SqliteSqlDefinitions.MainUndoTableName, "undostepid");
                }
            }
        }

        #endregion
    }
}

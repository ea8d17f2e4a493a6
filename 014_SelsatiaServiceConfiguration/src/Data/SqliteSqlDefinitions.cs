/*
 * Holds the database table names as static strings. The undo table name is derived by appending
 * "_undo" to the main table name, which gives "main_undo".
 */
namespace Selsatia.Service.Configuration.Data
{
    public class SqliteSqlDefinitions
    {
        public static readonly string MainEntityAssociationTableName = "main_association";
        public static readonly string MainEntityTableName = "main";
        public static readonly string MainUndoTableName = MainEntityTableName + "_undo";
        public static readonly string UndoLogTableName = "undo_log";
        public static readonly string UndoStepTableName = "undo_step";
        public static readonly string VersionTableName = "db_version";
    }
}

/*
 * Produces the SQL that passes a changed undologid from an entity on to its child entities and its
 * associations, wrapped as a single trigger object on the given connection.
 */
using System;
using System.Data;
using Selsatia.BaseSystem.Database.Trigger;
using Selsatia.Service.Configuration.Data;

namespace Selsatia.Service.Configuration.Database.Trigger.Builder
{
    public class UndoLogIdRecursiveTriggerBuilder
    {
        #region fields

        private readonly IDbConnection connection;

        #endregion

        #region constructors and destructors

        public UndoLogIdRecursiveTriggerBuilder(IDbConnection connection)
        {
            if (connection == null) throw new ArgumentNullException("connection");
            this.connection = connection;
        }

        #endregion

        #region methods

        public IDbTrigger Build()
        {
            // When a main-table row's undologid changes, its direct children take the new value
            // only if theirs was empty, null or equal to the old one. E.g. A goes from L1 to L2: a
            // child with L1 or null becomes L2, while a child with L3 keeps L3. That child update
            // is itself an undologid update, so deeper levels follow only when SQLite lets
            // triggers fire recursively.
            string commandText = String.Format("CREATE TRIGGER IF NOT EXISTS " +
                                               "update_undoloigid_recursive " +
                                               "AFTER UPDATE OF undologid ON {0} " +
                                               "BEGIN " +
//Update childs
                                               " UPDATE {0} SET undologid = new.undologid " +
                                               "WHERE parentid = new.id " +
                                               "AND (undologid = '' or undologid is null or undologid = old.undologid);" +
                                               "END;", SqliteSqlDefinitions.MainEntityTableName);

            // Same rule for association rows that reference the changed entity as id1 or id2.
            commandText += String.Format("CREATE TRIGGER IF NOT EXISTS " +
                                         "update_undoloigid_on_main_association_table " +
                                         "AFTER UPDATE OF undologid ON {0} " +
                                         "BEGIN " +
                                         " UPDATE {1} SET undologid = new.undologid " +
                                         "WHERE (id1 = new.id or id2 = new.id) " +
                                         "AND (undologid = '' or undologid is null or undologid = old.undologid);" +
                                         "END;",
                                         SqliteSqlDefinitions.MainEntityTableName,
                                         SqliteSqlDefinitions.MainEntityAssociationTableName);

            // Both CREATE TRIGGER statements travel in one command text under the first trigger's
            // name.
            return new SqlDbTrigger("update_undoloigid_recursive", commandText, connection);
        }

        #endregion
    }
}

/*
 * Runs trigger DDL on a connection that it neither opens nor closes. OnCreate executes the stored
 * command text and OnDrop issues DROP TRIGGER with the base Name. Each call creates and disposes
 * its own command.
 */
using System;
using System.Data;
using Selsatia.BaseSystem.Database.Trigger;

namespace Selsatia.Service.Configuration.Database.Trigger
{
    public class SqlDbTrigger : DbTrigger
    {
        #region fields

        private readonly IDbConnection connection;
        private readonly string triggerCommand;

        #endregion

        #region constructors and destructors

        /// <summary>
        /// Rejecting a null connection and empty command text here lets both hooks use them without
        /// further checks.
        /// </summary>
        public SqlDbTrigger(string triggerName, string triggerCommand, IDbConnection connection)
            : base(triggerName)
        {
            if (connection == null)
            {
                throw new ArgumentNullException("connection");
            }
            if (String.IsNullOrEmpty(triggerCommand))
            {
                throw new ArgumentException("trigger command is null or empty");
            }
            this.triggerCommand = triggerCommand;
            this.connection = connection;
        }

        #endregion

        #region methods implemented by derived classes

        /// <summary>
        /// Returns true only after the statement completes; a database error from ExecuteNonQuery
        /// propagates rather than producing false.
        /// </summary>
        protected override bool OnCreate()
        {
            using (var cmd = connection.CreateCommand())
            {
                cmd.CommandText = triggerCommand;
                cmd.CommandType = CommandType.Text;
                cmd.ExecuteNonQuery();
                return true;
            }
        }

        protected override bool OnDrop()
        {
            using (var cmd = connection.CreateCommand())
            {
                // The name is appended unquoted, and without IF EXISTS the statement errors when
                // no trigger of that name exists.
                cmd.CommandText = "DROP TRIGGER " + Name;
                cmd.CommandType = CommandType.Text;
                cmd.ExecuteNonQuery();
                return true;
            }
        }

        #endregion
    }
}

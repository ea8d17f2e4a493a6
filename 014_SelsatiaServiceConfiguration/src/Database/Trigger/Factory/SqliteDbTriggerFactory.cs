/*
 * Hands out the undo-log trigger for one connection, building it on the first request and caching
 * it so later calls on the same factory return the same object.
 */
using System;
using System.Data;
using Selsatia.BaseSystem.Database.Trigger;
using Selsatia.Service.Configuration.Database.Trigger.Builder;

namespace Selsatia.Service.Configuration.Database.Trigger.Factory
{
    public class SqliteDbTriggerFactory : IDbTriggerFactory
    {
        #region fields

        private readonly IDbConnection connection;
        /// <summary>
        /// Null until the first CreateUndoLogIdRecursiveTrigger call and never reset afterwards.
        /// </summary>
        private IDbTrigger undoLogIdRecursiveTrigger;

        #endregion

        #region constructors and destructors

        public SqliteDbTriggerFactory(IDbConnection connection)
        {
            if (connection == null)
                throw new ArgumentNullException("connection");
            this.connection = connection;
        }

        #endregion

        #region implicit and explicit interface implementations

        public IDbTrigger CreateUndoLogIdRecursiveTrigger()
        {
            if (undoLogIdRecursiveTrigger == null)
            {
                undoLogIdRecursiveTrigger = new UndoLogIdRecursiveTriggerBuilder(connection).Build();
            }
            return undoLogIdRecursiveTrigger;
        }

        #endregion
    }
}

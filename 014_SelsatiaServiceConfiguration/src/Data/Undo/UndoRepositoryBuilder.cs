using System.Data;
using Selsatia.Service.Configuration.Data.Association;
using Selsatia.Service.Configuration.Data.Query;
using Selsatia.Service.Configuration.Database.Trigger.Factory;

namespace Selsatia.Service.Configuration.Data.Undo
{
    /// <summary>
    /// Builds the undo repository on a connection, with the association repository it reads
    /// restored associations from.
    /// </summary>
    public class UndoRepositoryBuilder
    {
        private readonly IDbConnection connection;
        private IDbTriggerFactory triggerFactory;

        public UndoRepositoryBuilder(IDbConnection connection)
        {
            this.connection = connection;
        }

        public UndoRepositoryBuilder WithTriggerFactory(IDbTriggerFactory value)
        {
            triggerFactory = value;
            return this;
        }

        public IUndoRepository Build()
        {
            var associationRepository = new SqliteAssociationRepository(connection, SqliteSqlDefinitions.MainEntityAssociationTableName, SqliteSqlDefinitions.MainEntityTableName, new SqliteCommandFactory());
            return new UndoRepository(connection, associationRepository, triggerFactory);
        }
    }
}

using Selsatia.Service.Configuration.Data;
using Selsatia.Service.Configuration.Handler.Request;
using Selsatia.Service.Configuration.Handler.Request.Parser;
using Selsatia.Service.Configuration.Handler.Result;

namespace Selsatia.Service.Configuration.Handler
{
    /// <summary>
    /// DELETE test: empties every table of the database and keeps its file.
    /// </summary>
    public class ConfigurationServiceTestHandler : ConfigurationServiceTestHandlerBase
    {
        private readonly IDbConnectionFactory connectionFactory;

        public ConfigurationServiceTestHandler(IDbConnectionFactory connectionFactory)
        {
            this.connectionFactory = connectionFactory;
        }

        public override HandlerResult Delete(IHttpRequest httpRequest, IRequestParameter parameter = null)
        {
            using (var connection = connectionFactory.Create())
            using (var command = connection.CreateCommand())
            {
                command.CommandText = $"DELETE FROM {SqliteSqlDefinitions.UndoStepTableName}; DELETE FROM {SqliteSqlDefinitions.MainUndoTableName}; DELETE FROM {SqliteSqlDefinitions.UndoLogTableName}; " +
                                      $"DELETE FROM {SqliteSqlDefinitions.MainEntityAssociationTableName}; DELETE FROM {SqliteSqlDefinitions.MainEntityTableName};";
                command.ExecuteNonQuery();
            }

            return new HandlerResult(204);
        }
    }
}

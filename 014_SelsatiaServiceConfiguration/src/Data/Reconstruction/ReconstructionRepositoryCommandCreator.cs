/*
 * Builds parameterized INSERT commands on one connection for the reconstruction repository. Entity
 * and file rows share the main entity table and its column list, while associations go into the
 * association table. Table names are formatted into the SQL text, and every value is bound as a
 * named parameter. The commands are returned unexecuted; ReconstructionRepository runs and
 * disposes them.
 */
using Selsatia.BaseSystem.Data;
using Selsatia.BaseSystem.Data.Reconstruction;
using Selsatia.BaseSystem.ExtensionMethods;
using System;
using System.Data;
using System.Data.SQLite;
using System.IO;

namespace Selsatia.Service.Configuration.Data.Reconstruction
{
    public class ReconstructionRepositoryCommandCreator : IReconstructionRepositoryCommandCreator
    {
        private readonly IDbConnection connection;
        private readonly string insertIntoMainDML = "INSERT INTO {0} (id, url, parentid, collectionuid, created, lastmodified, content) VALUES (@id, @url, @parentid, @collectionuid, @created, @lastmodified, @content)";

        public ReconstructionRepositoryCommandCreator(IDbConnection connection)
        {
            if (connection == null)
            {
                throw new ArgumentNullException(nameof(connection));
            }

            this.connection = connection;
        }

        public IDbCommand CreateEntityInsertCommand(string id, string url, string parendid, string collectionuid, DateTime created, DateTime lastmodified, string xml)
        {
            var command = connection.CreateCommand();

            command.CommandType = CommandType.Text;
            command.CommandText = string.Format(insertIntoMainDML, SqliteSqlDefinitions.MainEntityTableName);
            AddParametersToCommand(id, url, parendid, collectionuid, created, lastmodified, command);
            // The XML content is bound as an ordinary text value, unlike the binary content of
            // files.
            AddCommandParameter(command, "@content", xml);

            return command;
        }

        public IDbCommand CreateAssociationInsertCommand(string id, string url, string id1, string id2, string associationuid, string removable, string sortIndex1, string sortIndex2)
        {
            var command = connection.CreateCommand();

            command.CommandType = CommandType.Text;
            command.CommandText = string.Format("INSERT INTO {0} (id, url, id1, id2, associationuid, removable, sortindex1, sortindex2) VALUES (@id, @url, @id1, @id2, @associationuid, @removable, @sortindex1, @sortindex2)", SqliteSqlDefinitions.MainEntityAssociationTableName);
            AddCommandParameter(command, "@id", id);
            AddCommandParameter(command, "@url", url);
            AddCommandParameter(command, "@id1", id1);
            AddCommandParameter(command, "@id2", id2);
            AddCommandParameter(command, "@associationuid", associationuid);
            AddCommandParameter(command, "@removable", removable);
            AddCommandParameter(command, "@sortindex1", sortIndex1);
            AddCommandParameter(command, "@sortindex2", sortIndex2);

            return command;
        }

        public IDbCommand CreateInsertBinaryDataCommand(EntityKey id, Uri url, EntityKey parentId, string collectionUid, Stream content, DateTime created, DateTime lastmodified)
        {
            // The cast requires the connection to produce SQLiteCommand instances; any other
            // provider throws InvalidCastException here.
            var command = (SQLiteCommand)connection.CreateCommand();
            command.CommandText = string.Format(insertIntoMainDML, SqliteSqlDefinitions.MainEntityTableName);
            // A file without a parent key is stored with a NULL parent id, like root entities.
            AddParametersToCommand(id.Value, url.ToString(), parentId?.Value, collectionUid, created, lastmodified, command);

            // The content parameter is typed Binary explicitly and holds the bytes that
            // AsByteArray produces from the stream.
            IDbDataParameter dbDataParameter = command.Parameters.Add("@content", DbType.Binary);
            dbDataParameter.Value = content.AsByteArray();

            return command;
        }

        private static void AddParametersToCommand(string id, string url, string parendid, string collectionuid, object created, object lastmodified, IDbCommand command)
        {
            AddCommandParameter(command, "@id", id);
            AddCommandParameter(command, "@url", url);
            // An empty parent id is stored as NULL, so an entity given an empty parent and one
            // given a null parent look alike in the table.
            AddCommandParameter(command, "@parentid", parendid == string.Empty ? null : parendid);
            AddCommandParameter(command, "@collectionuid", collectionuid);
            AddCommandParameter(command, "@created", created);
            AddCommandParameter(command, "@lastmodified", lastmodified);
        }

        /// <summary>
        /// Creates the parameter through the command so that it matches the command's provider,
        /// then appends it.
        /// </summary>
        private static void AddCommandParameter(IDbCommand command, string parameterName, object parameterValue)
        {
            var parameter = command.CreateParameter();
            parameter.ParameterName = parameterName;
            parameter.Value = parameterValue;
            command.Parameters.Add(parameter);
        }
    }
}

/*
 * Reads project identifiers from a SQLite file with a fixed name under the configured database
 * root, and returns nothing when the file is absent. GetProjects is an iterator, so the path
 * lookup, the file check and the connection happen only when a caller enumerates. The reader,
 * command and connection are released when enumeration finishes or is abandoned.
 */
namespace Selsatia.Service.HostManager.Persistence
{
    using System.Collections.Generic;
    using System.Data;
    using System.Globalization;
    using System.IO;

    using BaseSystem;

    using System.Data.SQLite;
    using System;

    public class OldDataBaseAdapter : IOldDataBaseAdapter
    {
        private readonly IServiceManagerConfiguration serviceManagerConfiguration;

        public OldDataBaseAdapter(IServiceManagerConfiguration serviceManagerConfiguration)
        {
            this.serviceManagerConfiguration = serviceManagerConfiguration;
        }

        private static string CreateConnectString(string filePath)
        {
            // The path is wrapped in double quotes so that the connection string parser reads it
            // as one value, even when it contains semicolons or spaces.
            return string.Format(CultureInfo.InvariantCulture, "Data Source=\"{0}\";Version=3;", filePath);
        }

        public IEnumerable<string> GetProjects()
        {
            var filePath = this.GetFilePath();

            if (File.Exists(filePath))
            {
                // Change attributes wisely, to prevent string place holder issues
                // https://docs.microsoft.com/en-us/dotnet/api/system.data.sqlite.sqliteconnectionstringbuilder#properties
                var builder = new SQLiteConnectionStringBuilder(CreateConnectString(filePath));

                using (var connection = new SQLiteConnection(builder.ConnectionString))
                {
                    connection.Open();

                    using (IDbCommand command = connection.CreateCommand())
                    {
                        command.CommandType = CommandType.Text;
                        // Each row whose collectionuid equals 'p' yields the string in its first
                        // column, so the column order of the main table decides what comes back.
                        command.CommandText = "SELECT * From main WHERE collectionuid = 'p'";

                        using (IDataReader reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                yield return reader.GetString(0);
                            }
                        }
                    }
                }
            }
        }

        private string GetFilePath()
        {
            var dbFileName = "service.configuration.db";
            // Environment variables in the configured root are expanded on every call, so a root
            // written with a %VARIABLE% works. The file name itself is fixed.
            return Path.Combine(Environment.ExpandEnvironmentVariables(this.serviceManagerConfiguration.DatabaseRootPath), dbFileName);
        }
    }
}

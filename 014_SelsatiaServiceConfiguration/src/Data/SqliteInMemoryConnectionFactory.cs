/*
 * Opens connections to one named SQLite in-memory database with shared cache, so every connection
 * returned by Create sees the same tables. The database exists only while at least one of its
 * connections is open.
 */
using System.Data;
using System.Data.SQLite;

namespace Selsatia.Service.Configuration.Data
{
    public class SqliteInMemoryConnectionFactory : IDbConnectionFactory
    {
        private readonly string connectionString;

        public SqliteInMemoryConnectionFactory()
        {
            connectionString = "FullUri=file:memory.db?mode=memory&cache=shared";
        }

        /// <summary>
        /// Returns the connection already opened. The caller owns it and must dispose it; if every
        /// connection is closed, the shared in-memory data is gone.
        /// </summary>
        public IDbConnection Create()
        {
            var connection = new SQLiteConnection(connectionString);
            connection.Open();

            return connection;
        }
    }
}

/*
 * Raised for a missing database file; passes only filePath to the base exception.
 */
namespace Selsatia.Service.Configuration.Data
{
    public class SqliteRepositoryDbFileNotFoundException : SqliteRepositoryException
    {
        public SqliteRepositoryDbFileNotFoundException (string filePath) : base(filePath) { }
    }
}

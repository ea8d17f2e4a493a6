using System.Data;

namespace Selsatia.Service.Configuration.Data
{
    /// <summary>
    ///     A factory for database connection instances
    /// </summary>
    public interface IDbConnectionFactory
    {
        /// <summary>
        ///     Creates a database connection
        /// </summary>
        /// <returns>Database connection instance</returns>
        IDbConnection Create();
    }
}

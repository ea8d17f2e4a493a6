using System.Collections.Generic;
using Selsatia.BaseSystem.Data.Queryable;

namespace Selsatia.BaseSystem.Data
{
    /// <summary>
    ///     Implementations of this interface can create database commands
    /// </summary>
    public interface IDbCommandFactory
    {
        /// <summary>
        ///     Creates the where part of the sql query using a list of conditions
        /// </summary>
        /// <param name="conditions">A list of conditions to create the where filter from</param>
        /// <param name="tableRefName">The table reference name in the query command</param>
        /// <returns>The where part of a sql query</returns>
        string CreateWhere(IEnumerable<ICondition> conditions, string tableRefName = null);
    }
}

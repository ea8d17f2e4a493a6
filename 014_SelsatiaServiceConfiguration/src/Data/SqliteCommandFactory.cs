using System.Collections.Generic;
using System.Data;
using System.Linq;
using Selsatia.BaseSystem.Data;
using Selsatia.BaseSystem.Data.Queryable;
using Selsatia.Service.Configuration.Data.Query;

namespace Selsatia.Service.Configuration.Data
{
    /// <summary>
    /// Writes conditions as an SQLite where part with one parameter per condition, @w0, @w1 ...;
    /// BindWhere gives the parameters their values. StartsWith compares case-sensitively.
    /// </summary>
    public class SqliteCommandFactory : IDbCommandFactory
    {
        public string CreateWhere(IEnumerable<ICondition> conditions, string tableRefName = null)
        {
            return string.Join(" AND ", conditions.Select((condition, i) => CreateCondition(condition, (tableRefName ?? string.Empty) + condition.ColumnName, "@w" + i)));
        }

        public static void BindWhere(IDbCommand command, IEnumerable<ICondition> conditions)
        {
            var i = 0;
            foreach (var condition in conditions)
            {
                var parameter = command.CreateParameter();
                parameter.ParameterName = "@w" + i++;
                parameter.Value = condition.Value;
                command.Parameters.Add(parameter);
            }
        }

        private static string CreateCondition(ICondition condition, string column, string parameter)
        {
            if (condition is NotEqualCondition)
            {
                return $"{column} <> {parameter}";
            }

            if (condition is StartsWithCondition)
            {
                return $"substr({column}, 1, length({parameter})) = {parameter}";
            }

            return $"{column} = {parameter}";
        }
    }
}

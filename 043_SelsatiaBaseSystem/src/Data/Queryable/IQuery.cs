/*
 * Query defined by its sequence of where conditions.
 */
using System.Collections.Generic;

namespace Selsatia.BaseSystem.Data.Queryable
{
    public interface IQuery
    {
        IEnumerable<ICondition> Where { get;  }
    }
}

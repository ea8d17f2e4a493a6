using System.Collections.Generic;

namespace Selsatia.Service.Configuration.Routing
{
    /// <summary>
    /// Further rules a route's request must all meet.
    /// </summary>
    public interface IRulesCollection : IEnumerable<IRule>
    {
    }
}

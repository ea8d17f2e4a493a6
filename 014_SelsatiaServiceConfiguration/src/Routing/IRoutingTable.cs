using System.Collections.Generic;

namespace Selsatia.Service.Configuration.Routing
{
    /// <summary>
    /// The routes of a listener, each with the destination it leads to.
    /// </summary>
    public interface IRoutingTable<TDestination> : IEnumerable<KeyValuePair<IRoute, TDestination>> where TDestination : class
    {
        void Add(IRoute route, TDestination destination);
    }
}

using System.Collections;
using System.Collections.Generic;

namespace Selsatia.Service.Configuration.Routing
{
    /// <summary>
    /// Keeps the routes in the order they were added.
    /// </summary>
    public class RoutingTable<TDestination> : IRoutingTable<TDestination> where TDestination : class
    {
        private readonly List<KeyValuePair<IRoute, TDestination>> routes = new List<KeyValuePair<IRoute, TDestination>>();

        public void Add(IRoute route, TDestination destination)
        {
            this.routes.Add(new KeyValuePair<IRoute, TDestination>(route, destination));
        }

        public IEnumerator<KeyValuePair<IRoute, TDestination>> GetEnumerator()
        {
            return this.routes.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }
}

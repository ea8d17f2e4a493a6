using System.Collections.Generic;
using Selsatia.Service.Configuration.Handler.Request;

namespace Selsatia.Service.Configuration.Routing.Router
{
    /// <summary>
    /// No route takes the request; Routes are those that matched its address, if any.
    /// </summary>
    public class NoRouteException : RouterException
    {
        public NoRouteException(string message, IHttpRequest httpRequest, IEnumerable<IRoute> routes) : base(message, httpRequest)
        {
            this.Routes = routes;
        }

        public IEnumerable<IRoute> Routes { get; private set; }
    }
}

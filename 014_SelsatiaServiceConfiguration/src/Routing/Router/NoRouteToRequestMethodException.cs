/*
 * Exception for a routing failure on the request method; it passes the message, the request and a
 * set of routes on to NoRouteException.
 */
using System.Collections.Generic;
using Selsatia.Service.Configuration.Handler.Request;

namespace Selsatia.Service.Configuration.Routing.Router
{
    public class NoRouteToRequestMethodException : NoRouteException
    {
        public NoRouteToRequestMethodException(string message, IHttpRequest httpRequest, IEnumerable<IRoute> routes) 
            : base(message, httpRequest, routes)
        {
            
        }
    }
}

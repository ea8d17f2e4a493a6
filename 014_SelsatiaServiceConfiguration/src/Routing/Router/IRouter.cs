/*
 * Picks a destination for a request from a routing table; the class constraint makes the result a
 * reference, which can be null.
 */
using Selsatia.Service.Configuration.Handler.Request;

namespace Selsatia.Service.Configuration.Routing.Router
{
    public interface IRouter<TDestination> where TDestination : class
    {
        TDestination Route(IHttpRequest httpRequest, IRoutingTable<TDestination> table);
    }
}

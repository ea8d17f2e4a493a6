using System.Linq;
using Selsatia.Service.Configuration.Handler.Request;

namespace Selsatia.Service.Configuration.Routing.Router
{
    /// <summary>
    /// Picks, of the routes that match the request's address and rules and take its method, the
    /// one of highest priority, then of the longest address.
    /// </summary>
    public class Router<TDestination> : IRouter<TDestination> where TDestination : class
    {
        public TDestination Route(IHttpRequest httpRequest, IRoutingTable<TDestination> table)
        {
            var matching = table.Where(entry => entry.Key.Match(httpRequest)).ToList();
            if (!matching.Any())
            {
                throw new NoRouteToRequestAddressException($"No route to {httpRequest.Url}", httpRequest);
            }

            var accepting = matching.Where(entry => entry.Key.AcceptMethods.Contains(httpRequest.Method)).ToList();
            if (!accepting.Any())
            {
                throw new NoRouteToRequestMethodException($"Method {httpRequest.Method} not allowed on {httpRequest.Url}", httpRequest, matching.Select(entry => entry.Key).ToList());
            }

            return accepting
                .OrderByDescending(entry => entry.Key.Priority)
                .ThenByDescending(entry => entry.Key.AcceptAddress.Address.Length)
                .First().Value;
        }
    }
}

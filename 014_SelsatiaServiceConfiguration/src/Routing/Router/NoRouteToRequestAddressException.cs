/*
 * Exception for a request whose address matches no route; it hands the message and request to
 * RouterException.
 */
using Selsatia.Service.Configuration.Handler.Request;

namespace Selsatia.Service.Configuration.Routing.Router
{
    public class NoRouteToRequestAddressException : RouterException
    {
        public NoRouteToRequestAddressException(string message, IHttpRequest httpRequest) : base(message, httpRequest)
        {
        }
    }
}

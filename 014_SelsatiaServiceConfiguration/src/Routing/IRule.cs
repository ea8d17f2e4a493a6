/*
 * Describes a named rule that matches an incoming HTTP request or not.
 */
using Selsatia.Service.Configuration.Handler.Request;

namespace Selsatia.Service.Configuration.Routing
{
    public interface IRule
    {
        string Name { get; }

        bool Match(IHttpRequest httpRequest);
    }
}

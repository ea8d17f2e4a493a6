/*
 * Describes a route built from an address rule, a set of accepted HTTP methods and custom rules,
 * ranked by a Low, Medium or High priority. Match gives the route's answer for a whole request.
 */
using System.Collections.Generic;
using Selsatia.Service.Configuration.Handler.Request;
using Selsatia.Service.Configuration.Routing.Rules;

namespace Selsatia.Service.Configuration.Routing
{
    public interface IRoute
    {
        Priority Priority { get; }

        IAddressRule AcceptAddress { get; }

        IEnumerable<HttpMethod> AcceptMethods { get; }

        IRulesCollection CustomRules { get; }

        bool Match(IHttpRequest httpRequest);
    }
}

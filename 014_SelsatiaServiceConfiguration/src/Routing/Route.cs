using System.Collections.Generic;
using System.Linq;
using Selsatia.Service.Configuration.Handler.Request;
using Selsatia.Service.Configuration.Routing.Rules;

namespace Selsatia.Service.Configuration.Routing
{
    /// <summary>
    /// A route: its address rule, the methods it takes and further rules. Match checks the
    /// address and the further rules; the method is checked by the router.
    /// </summary>
    public class Route : IRoute
    {
        public Route(IAddressRule acceptAddress, IEnumerable<HttpMethod> acceptMethods, IRulesCollection customRules = null, Priority priority = Priority.Medium)
        {
            this.AcceptAddress = acceptAddress;
            this.AcceptMethods = acceptMethods;
            this.CustomRules = customRules ?? new RulesCollection();
            this.Priority = priority;
        }

        public Priority Priority { get; private set; }

        public IAddressRule AcceptAddress { get; private set; }

        public IEnumerable<HttpMethod> AcceptMethods { get; private set; }

        public IRulesCollection CustomRules { get; private set; }

        public bool Match(IHttpRequest httpRequest)
        {
            return this.AcceptAddress.Match(httpRequest) && this.CustomRules.All(rule => rule.Match(httpRequest));
        }
    }
}

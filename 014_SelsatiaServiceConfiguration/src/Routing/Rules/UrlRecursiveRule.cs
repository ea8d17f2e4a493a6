using System;
using Selsatia.Service.Configuration.Handler.Request;

namespace Selsatia.Service.Configuration.Routing.Rules
{
    /// <summary>
    /// Takes a request whose path is the address or lies below it.
    /// </summary>
    public class UrlRecursiveRule : UrlMatchRule
    {
        public UrlRecursiveRule(string address) : base(address)
        {
        }

        public override bool Match(IHttpRequest httpRequest)
        {
            return base.Match(httpRequest) || Path(httpRequest).StartsWith(this.Address.TrimEnd('/') + "/", StringComparison.OrdinalIgnoreCase);
        }
    }
}

using System;
using Selsatia.Service.Configuration.Handler.Request;

namespace Selsatia.Service.Configuration.Routing.Rules
{
    /// <summary>
    /// Takes a request whose path is the address, case, a trailing slash and doubled slashes aside (the clients join a
    /// path that starts with a slash to a base address that ends with one).
    /// </summary>
    public class UrlMatchRule : IAddressRule
    {
        public UrlMatchRule(string address)
        {
            this.Address = "/" + address.Trim('/');
        }

        public string Name => "UrlMatch";

        public string Address { get; private set; }

        public virtual bool Match(IHttpRequest httpRequest)
        {
            return string.Equals(Path(httpRequest), this.Address, StringComparison.OrdinalIgnoreCase);
        }

        protected static string Path(IHttpRequest httpRequest)
        {
            var path = httpRequest.Url.IsAbsoluteUri ? Uri.UnescapeDataString(httpRequest.Url.AbsolutePath) : httpRequest.Url.OriginalString.Split('?')[0];
            return "/" + string.Join("/", path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries));
        }
    }
}

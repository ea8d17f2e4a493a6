using System;
using Selsatia.Service.Configuration.Handler.Request;

namespace Selsatia.Service.Configuration.Routing.Router
{
    public class RouterException : Exception
    {
        public RouterException(string message, IHttpRequest httpRequest) : base(message)
        {
            this.HttpRequest = httpRequest;
        }

        public IHttpRequest HttpRequest { get; private set; }
    }
}

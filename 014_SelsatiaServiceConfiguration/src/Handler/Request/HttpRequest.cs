using Selsatia.BaseSystem.Url;

namespace Selsatia.Service.Configuration.Handler.Request
{
    /// <summary>
    /// A request as the controller hands it to the router and the handlers. StartAsync keeps the
    /// response open until the returned context sends it through the controller.
    /// </summary>
    public class HttpRequest : IHttpRequest
    {
        private readonly IRequestContextCallback callback;

        public HttpRequest(HttpMethod method, RestUri url, IRequestContextCallback callback, IQueryParameter query, string userName)
        {
            this.Method = method;
            this.Url = url;
            this.callback = callback;
            this.Query = query;
            this.UserName = userName;
        }

        public string UserName { get; set; }

        public RestUri Url { get; private set; }

        public HttpMethod Method { get; private set; }

        public IQueryParameter Query { get; private set; }

        public bool Asynchronous { get; private set; }

        public IRequestContext StartAsync()
        {
            this.Asynchronous = true;
            return new RequestContext(this, this.callback);
        }

        private class RequestContext : IRequestContext
        {
            private readonly IRequestContextCallback callback;

            public RequestContext(IHttpRequest request, IRequestContextCallback callback)
            {
                this.CurrentHttpRequest = request;
                this.callback = callback;
            }

            public IHttpRequest CurrentHttpRequest { get; private set; }

            public bool SendResponse(Result.HandlerResult handlerResult)
            {
                return this.callback.SendResponse(this.CurrentHttpRequest, handlerResult);
            }

            public void CloseConnection()
            {
                this.callback.CloseConnection(this.CurrentHttpRequest);
            }

            public void Dispose()
            {
            }
        }
    }
}

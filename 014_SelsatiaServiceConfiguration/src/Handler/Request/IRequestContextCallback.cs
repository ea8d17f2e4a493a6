/*
 * Offers the same send and close operations as IRequestContext, but the request to act on is
 * passed in with each call.
 */
using Selsatia.Service.Configuration.Handler.Result;

namespace Selsatia.Service.Configuration.Handler.Request
{
    public interface IRequestContextCallback
    {
        bool SendResponse(IHttpRequest httpRequest, HandlerResult handlerResult);

        void CloseConnection(IHttpRequest httpRequest);
    }
}

/*
 * Describes an incoming HTTP request: a settable user name, its RestUri, method and query.
 * Asynchronous flags the request, and StartAsync yields an IRequestContext through which a
 * response is sent and the connection is closed.
 */
using Selsatia.BaseSystem.Url;

namespace Selsatia.Service.Configuration.Handler.Request
{
    public interface IHttpRequest
    {
        string UserName { get; set; }

        RestUri Url { get; }

        HttpMethod Method { get; }

        IQueryParameter Query { get; }

        bool Asynchronous { get; }

        IRequestContext StartAsync();
    }
}

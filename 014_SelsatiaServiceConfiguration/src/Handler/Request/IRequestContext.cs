/*
 * Acts as a disposable handle for one request: it exposes that request, sends a HandlerResult with
 * a bool outcome, or closes the connection.
 */
using System;
using Selsatia.Service.Configuration.Handler.Result;

namespace Selsatia.Service.Configuration.Handler.Request
{
    public interface IRequestContext : IDisposable
    {
        IHttpRequest CurrentHttpRequest { get; }

        bool SendResponse(HandlerResult handlerResult);

        void CloseConnection();
    }
}

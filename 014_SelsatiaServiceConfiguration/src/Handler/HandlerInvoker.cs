/*
 * Routes one request to a handler. If a parser was supplied, the request must first pass CanParse
 * and is then turned into a parameter; without a parser, the handler is called with a null
 * parameter. The HTTP method then decides which handler method runs. Unparseable requests and
 * unsupported methods end as status 400 results rather than as exceptions.
 */
using Selsatia.Service.Configuration.DataObject;
using Selsatia.Service.Configuration.Handler.Request;
using Selsatia.Service.Configuration.Handler.Request.Parser;
using Selsatia.Service.Configuration.Handler.Result;

namespace Selsatia.Service.Configuration.Handler
{
    public class HandlerInvoker : IHandlerInvoker
    {
        private readonly IRequestParser parser;

        /// <summary>
        /// The parser is optional, and passing null turns off the parse step in Invoke.
        /// </summary>
        public HandlerInvoker(IRequestParser parser = null)
        {
            this.parser = parser;
        }

        public HandlerResult Invoke(IHandler handler, IHttpRequest httpRequest, IDataObject dataObject)
        {
            HandlerResult handlerResult;

            if( this.parser != null )
            {
                // When CanParse returns false, neither Parse nor the handler is called, so a
                // rejected request causes no handler side effects.
                if (this.parser.CanParse(httpRequest, dataObject))
                {
                    IRequestParameter parameter = this.parser.Parse(httpRequest, dataObject);

                    handlerResult = this.InvokeHandler(handler, httpRequest, dataObject, parameter);
                }
                else
                {
                    handlerResult = new HandlerResult("Request paremeter could not be parsed", 400);
                }
            }
            else
            {
                handlerResult = this.InvokeHandler(handler, httpRequest, dataObject);
            }

            return handlerResult;
        }

        private HandlerResult InvokeHandler(IHandler handler, IHttpRequest httpRequest, IDataObject dataObject, IRequestParameter parameter = null)
        {
            HandlerResult result = null;

            // Upper-casing makes the match case-insensitive, so a method of "delete" reaches
            // Delete just as "DELETE" does.
            switch (httpRequest.Method.Value.ToUpperInvariant())
            {
                case "POST":
                    result = handler.Create(httpRequest, dataObject, parameter);
                    break;
                case "GET":
                    // GET and DELETE receive no data object; only POST and PUT pass it on to the
                    // handler.
                    result = handler.Read(httpRequest, parameter);
                    break;
                case "PUT":
                    result = handler.Update(httpRequest, dataObject, parameter);
                    break;
                case "DELETE":
                    result = handler.Delete(httpRequest, parameter);
                    break;
                default:
                    result = new HandlerResult("HTTP method not supported.", 400);
                    break;
            }

            return result;
        }
    }
}

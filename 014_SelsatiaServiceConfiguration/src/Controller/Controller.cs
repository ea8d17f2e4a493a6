/*
 * Serves HttpListener requests by turning each context into an IHttpRequest, routing it through
 * the routing table to a handler, and running that handler either on the calling thread or on a
 * thread-pool thread, as the handler's ExecutionThread asks. A synchronous handler's HandlerResult
 * is written to the response, which is then closed. For an asynchronous request the response stays
 * open: the request-to-context map holds it until SendResponse writes and closes it, or
 * CloseConnection aborts it. Routing, parsing and handler failures become XHTML error pages with
 * mapped status codes, or the result carried by a ControllerException.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Selsatia.BaseSystem.Helper;
using Selsatia.BaseSystem.Rest;
using Selsatia.BaseSystem.Url;
using Selsatia.Service.Configuration.DataModel;
using Selsatia.Service.Configuration.DataObject;
using Selsatia.Service.Configuration.Entity;
using Selsatia.Service.Configuration.Handler;
using Selsatia.Service.Configuration.Handler.Request;
using Selsatia.Service.Configuration.Handler.Request.Parser;
using Selsatia.Service.Configuration.Handler.Result;
using Selsatia.Service.Configuration.Routing;
using Selsatia.Service.Configuration.Routing.Router;
using log4net;
using Selsatia.BaseSystem.ExtensionMethods;

namespace Selsatia.Service.Configuration.Controller
{
    public class Controller : IController, IRequestContextCallback, IDisposable
    {
        /// <summary>
        /// Content type of the generated error pages; Response writes the body as UTF-8, which
        /// matches the declared charset.
        /// </summary>
        private const string ErrorResponseType = "application/xhtml+xml; charset=utf-8";

		private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(Controller));
        /// <summary>
        /// XHTML page template for error responses: {0} takes the HTML-encoded message and {1} the
        /// numeric status code.
        /// </summary>
        private static readonly string ServerErrorFormat =
            "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" +
            Environment.NewLine +
            "<!DOCTYPE html PUBLIC \"-//W3C//DTD XHTML 1.0 Strict//EN\"" +
            Environment.NewLine +
            "\"http://www.w3.org/TR/xhtml1/DTD/xhtml1-strict.dtd\">" +
            Environment.NewLine +
            "<html xmlns=\"http://www.w3.org/1999/xhtml\" xml:lang=\"en\">" +
            Environment.NewLine +
            "<head><title>Selsatia Service</title></head>" +
            Environment.NewLine +
            "<body><p>{0} ({1}).</p></body>" +
            Environment.NewLine +
            "</html>";

        /// <summary>
        /// Resolves each request against routingTable; route failures raised while resolving are
        /// turned into 404 or 405 by ProcessRequest.
        /// </summary>
        private readonly IRouter<IHandler> router;
        /// <summary>
        /// Called once per request with the handler's parser to obtain the invoker that runs the
        /// handler.
        /// </summary>
        private readonly Func<IRequestParser, IHandlerInvoker> handlerInvokerCreator;
        /// <summary>
        /// When true, Atom feed results with no known content length are streamed with chunked
        /// transfer encoding instead of being buffered in memory.
        /// </summary>
        private readonly bool sendChunked;
        private readonly IRoutingTable<IHandler> routingTable;
        /// <summary>
        /// Written from worker threads and read from the callback methods; ForkWorkerThread
        /// handlers make concurrent access possible, so the map is a concurrent one.
        /// </summary>
        private readonly IDictionary<IHttpRequest, HttpListenerContext> request2ContextMap = new ConcurrentDictionary<IHttpRequest, HttpListenerContext>();

        /// <summary>
        /// The router and the routing table are required; sendChunked only affects how Atom feeds
        /// without a known length are written.
        /// </summary>
        public Controller(IRouter<IHandler> router, Func<IRequestParser, IHandlerInvoker> handlerInvokerCreator, IRoutingTable<IHandler> routingTable, bool sendChunked)
        {
            if (router == null)
            {
                throw new ArgumentNullException("router");
            }
            if(routingTable == null)
            {
                throw new ArgumentNullException("routingTable");
            }

            this.router = router;
            this.handlerInvokerCreator = handlerInvokerCreator;
            this.routingTable = routingTable;
            this.sendChunked = sendChunked;
        }

        /// <summary>
        /// Entry point for one listener context. Returns true once the request is handed to its
        /// handler, whether it runs inline or is queued; the response is then closed by
        /// ProcessRequestInternal or, for asynchronous requests, by SendResponse or
        /// CloseConnection. Returns false after writing an error page and closing the response
        /// here.
        /// </summary>
        public bool ProcessRequest(HttpListenerContext context)
        {
            if(context == null)
            {
                throw new ArgumentNullException("context", "Listener context object must not be null.");
            }

            try
            {
                IHttpRequest httpRequest = CreateRequest(context);
                IHandler handler = router.Route(httpRequest, routingTable);
                // MainThread runs the handler before this method returns; ForkWorkerThread queues
                // it on the thread pool and returns at once, so the caller can go on while the
                // handler runs.
                switch (handler.ExecutionThread)
                {
                    case Handler.ExecutionContext.MainThread:
                        ProcessRequestInternal(context, httpRequest, handler);
                        break;
                    case Handler.ExecutionContext.ForkWorkerThread:
                        ThreadPool.QueueUserWorkItem(ignore => ProcessRequestInternal(context, httpRequest, handler));
                        break;
                    default:
                        // Any other value is caught by the general catch below and answered with
                        // 500.
                        throw new Exception(string.Format("Execution context of handler not supported ({0})", handler.ExecutionThread));
                }
                return true;
            }
            catch (NoRouteToRequestAddressException ex)
            {
                Log.Error(ex);
                // An address with no route gives 404; a known address without a route for the
                // request's method gives 405 Method Not Allowed.
                ErrorResponse(context.Response, ex, 404);
            }
            catch (NoRouteToRequestMethodException ex)
            {
                Log.Error(ex);
                ErrorResponse(context.Response, ex, 405);
            }
            catch (NoRouteException ex)
            {
                Log.Error(ex);
                ErrorResponse(context.Response, ex, 404);
            }
            catch (ControllerException ex)
            {
                Log.Error(ex);
                // The result carried by the exception is written as the response, with its own
                // status, message and headers.
                HandleResult(context.Response, ex.Result);
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                ErrorResponse(context.Response, ex, 500);
            }

            // Reached only after a failure; on success, closing is left to the code that writes
            // the result.
            CloseResponse(context.Response);
            return false;
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Callback through which an asynchronous request receives its result. Looks the request up
        /// in the map filled by HandleAsynchronousRequest and returns false when it is absent or
        /// when writing throws. The finally removes the entry and closes the response in both
        /// outcomes, so a second call for the same request finds nothing and returns false.
        /// </summary>
        public bool SendResponse(IHttpRequest httpRequest, HandlerResult handlerResult)
        {
            if (request2ContextMap.ContainsKey(httpRequest))
            {
                HttpListenerResponse response = request2ContextMap[httpRequest].Response;
                try
                {
                    HandleResult(response, handlerResult);
                    return true;
                }
                catch(Exception ex)
                {
                    Log.Error("No corresponding http listener context could be found by that IRequest instance!", ex);
                    return false;
                }
                finally
                {
                    request2ContextMap.Remove(httpRequest);
                    CloseResponse(response);
                }
            }

            Log.ErrorFormat("No corresponding http listener context could be found by that IRequest instance!");
            return false;
        }

        /// <summary>
        /// Drops the connection of a pending asynchronous request without sending a result; throws
        /// when the request is not in the map.
        /// </summary>
        public void CloseConnection(IHttpRequest httpRequest)
        {
            if(!request2ContextMap.ContainsKey(httpRequest))
            {
                Log.ErrorFormat("No corresponding http listener context could be found by that IRequest instance!");
                throw new Exception("No corresponding http listener context could be found by that IRequest instance!");
            }

            try
            {
                // Abort resets the connection instead of finishing the response, so the client
                // receives no status or body.
                request2ContextMap[httpRequest].Response.Abort();
            }
            finally
            {
                // Removed even if Abort throws, so the map does not keep the context of a dropped
                // connection.
                request2ContextMap.Remove(httpRequest);
            }
            
        }

        /// <summary>
        /// Failures are logged and swallowed so that callers in catch and finally blocks can call
        /// this without a new exception escaping.
        /// </summary>
        private static void CloseResponse(HttpListenerResponse response)
        {
            try
            {
                response.Close();
            }
            catch (Exception ex)
            {
                Log.InfoFormat("Closing connection failed.", ex);
            }
        }

        /// <summary>
        /// Used by the catch blocks: the exception's message becomes the page text, and any failure
        /// while writing is logged instead of thrown.
        /// </summary>
        private static void ErrorResponse(HttpListenerResponse response, Exception exception, int statusCode)
        {
            try
            {
                ErrorResponse(response, exception.Message, statusCode);
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
        }

        private static void ErrorResponse(HttpListenerResponse response, string message, int statusCode)
        {
            try
            {
                // Example: message "a<b" with 404 puts <p>a&lt;b (404).</p> in the page body,
                // because the message is HTML-encoded before formatting.
                Response(response, statusCode, string.Format(ServerErrorFormat, WebUtility.HtmlEncode(message), statusCode), ErrorResponseType);
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
        }

        /// <summary>
        /// Sets status and content type before touching OutputStream, because HttpListener sends
        /// the headers on the first write and they cannot change afterwards. ContentLength64 is the
        /// UTF-8 byte count, not the character count: "é" is one character but two bytes. A null or
        /// empty message sends an empty body with length 0.
        /// </summary>
        private static void Response(HttpListenerResponse response, int statusCode, string message, string contentType)
        {
            response.StatusCode = statusCode;
            response.ContentType = contentType;

            if(!string.IsNullOrEmpty(message))
            {
                byte[] msg = Encoding.UTF8.GetBytes(message);

                response.ContentLength64 = msg.Length;
                Stream stream = response.OutputStream;
                stream.Write(msg, 0, msg.Length);
            }
            else
            {
                response.ContentLength64 = 0;
            }
        }

        /// <summary>
        /// Logged at error level because it is only called for error results.
        /// </summary>
        private static void LogResponse(HandlerResult handlerResult)
        {
            Log.ErrorFormat("{0} {1}", handlerResult.StatusCode, handlerResult.Message);
        }

        /// <summary>
        /// Logs the method and path with query, e.g. "GET /items?id=5", at error level when error
        /// is true and at debug level otherwise.
        /// </summary>
        private static void LogRequest(HttpListenerContext context, bool error)
        {
            string logMsg = string.Format("{0} {1}", context.Request.HttpMethod, context.Request.Url.PathAndQuery);
            if (error)
            {
                Log.Error(logMsg);
            }
            else
            {
                Log.Debug(logMsg);
            }
        }

        /// <summary>
        /// Releases data objects that implement IDisposable, such as those holding streams; others
        /// are left alone.
        /// </summary>
        private static void DisposeWhenDisposable(IDataObject dataObject)
        {
            IDisposable disposer = dataObject as IDisposable;
            
            if (disposer != null)
            {
                disposer.Dispose();
            }
        }

        /// <summary>
        /// Additional headers are added before any body is written, so they go out with the status
        /// line. Error results become XHTML error pages, DataHandlerResult objects are serialized,
        /// and any other result sends its message as text/plain.
        /// </summary>
        private void HandleResult(HttpListenerResponse response, HandlerResult result)
        {
            if(result.AdditionalHeaders != null && result.AdditionalHeaders.Any())
            {
                result.AdditionalHeaders.Foreach(h => response.AddHeader(h.Key, h.Value));
            }
            if(result.IsError())
            {
                ErrorResponse(response, result.Message, result.StatusCode);
            }
            else
            {
                DataHandlerResult dataHandlerResult = result as DataHandlerResult;
                if (dataHandlerResult != null)
                {
                    HandleDataHandlerResult(response, dataHandlerResult);
                }
                else
                {
                    Response(response, result.StatusCode, result.Message, "text/plain");
                }
            }
        }

        /// <summary>
        /// Chooses how to write the body from what is known about its size. Binary objects are
        /// copied with their own length; objects with a declared ContentLength are serialized
        /// directly; Atom feeds go out chunked when sendChunked is set; entity exports are streamed
        /// without a length; anything else is buffered in memory first so its length can be sent.
        /// </summary>
        private void HandleDataHandlerResult(HttpListenerResponse response, DataHandlerResult result)
        {

            try
            {
                // special case for binary data objects
                var binDataObject = result.Data as BinaryDataObject;
                if (binDataObject != null)
                {
                    response.StatusCode = result.StatusCode;
                    response.ContentType = result.Data.ContentType;
                    response.ContentLength64 = binDataObject.Content.Length;
                    // Copies in 65536-byte blocks; the length set just above must equal the number
                    // of bytes copied.
                    binDataObject.Content.CopyTo(response.OutputStream, 65536);
                }
                else
                {
                    if (result.Data.ContentLength.HasValue)
                    {
                        response.StatusCode = result.StatusCode;
                        response.ContentType = result.Data.ContentType;
                        response.ContentLength64 = result.Data.ContentLength.Value;
                        result.Data.Serialize(response.OutputStream);
                    }
                    else
                    {
                        if (sendChunked && result.Data is IAtomFeedDataObject)
                        {
                            response.SendChunked = true;
                            response.StatusCode = result.StatusCode;
                            response.ContentType = result.Data.ContentType;
                            result.Data.Serialize(response.OutputStream);
                        }
                        else if (result.Data is EntityExportAdapterDataObject)
                        {
                            response.StatusCode = result.StatusCode;
                            response.ContentType = result.Data.ContentType;
                            // Serialized straight to the output stream, with neither a declared
                            // length nor buffering.
                            result.Data.Serialize(response.OutputStream);
                        }
                        else
                        {
                            using (MemoryStream content = new MemoryStream())
                            {
                                // We use a memory stream here, since that way we can always get the content length.
                                // This means less performance, but in turn provides more information for clients.
                                result.Data.Serialize(content);
                                response.StatusCode = result.StatusCode;
                                response.ContentType = result.Data.ContentType;
                                response.ContentLength64 = content.Length;
                                // GetBuffer avoids a copy; only the first Length bytes are written
                                // because the underlying buffer can be larger than the content.
                                response.OutputStream.Write(content.GetBuffer(), 0, Convert.ToInt32(content.Length));
                            }
                        }
                    }
                }
            }
            finally
            {
                // The data object is disposed whether writing succeeds or throws.
                DisposeWhenDisposable(result.Data);
            }
        }

        /// <summary>
        /// Runs the handler for one routed request, on the listener thread or a pool thread. A
        /// request body is wrapped as a BinaryDataObject, the handler is invoked through an invoker
        /// built from its parser, and the result is either written now or left for a later
        /// callback. Exceptions map to status codes: DataModelException to 404, URI and request
        /// parser errors to 400, ControllerException to its own result, anything else to 500.
        /// </summary>
        private void ProcessRequestInternal(HttpListenerContext context, IHttpRequest request, IHandler handler)
        {
            try
            {
                LogRequest(context, false);

                IDataObject requestBody = null;
                if (context.Request.HasEntityBody)
                {
                    if (!ParseBody(context.Request, out requestBody))
                    {
                        ErrorResponse(context.Response, "bad request", (int)HttpStatusCode.BadRequest);
                    }
                }

                var handlerInvoker = handlerInvokerCreator(handler.Parser);
                var handlerResult = handlerInvoker.Invoke(handler, request, requestBody);

                // For asynchronous requests the handler result is not written here; the response
                // is answered later through SendResponse or CloseConnection.
                if (request.Asynchronous)
                {
                    HandleAsynchronousRequest(context, request);
                }
                else
                {
                    HandleSynchronousRequest(context, handlerResult);
                }
            }
            catch (DataModelException ex)
            {
                Log.Error(ex);
                ErrorResponse(context.Response, ex, 404);
            }
            catch (RestUriParserException ex)
            {
                Log.Error(ex);
                ErrorResponse(context.Response, ex, (int)HttpStatusCode.BadRequest);
            }
            catch (RequestParserException ex)
            {
                Log.Error(ex);
                ErrorResponse(context.Response, ex, (int)HttpStatusCode.BadRequest);
            }
            catch (ControllerException ex)
            {
                Log.Error(ex);
                HandleResult(context.Response, ex.Result);
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                ErrorResponse(context.Response, ex, 500);
            }
            finally
            {
                // Asynchronous responses must stay open for the later callback, so only
                // synchronous ones are closed here.
                if(!request.Asynchronous)
                {
                    CloseResponse(context.Response);
                }
            }
        }

        /// <summary>
        /// Keeps the context until SendResponse or CloseConnection is called for this request. Add
        /// throws if the same request is already mapped, and that is answered with a 500 error
        /// page.
        /// </summary>
        private void HandleAsynchronousRequest(HttpListenerContext context, IHttpRequest request)
        {
            try
            {
                request2ContextMap.Add(request, context);
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                ErrorResponse(context.Response, "Asynchronous request could not be executed!", 500);
            }
        }

        private void HandleSynchronousRequest(HttpListenerContext context, HandlerResult handlerResult)
        {
            if (handlerResult != null)
            {
                if (handlerResult.IsError())
                {
                    // being here means that the error if logged already in LogRequest,
                    // in other cases, i.e. if request logging is off or not an error, the
                    // error has to be logged explicitly
                    if (!Log.IsDebugEnabled)
                    {
                        LogRequest(context, true);
                    }
                    LogResponse(handlerResult);
                }

                HandleResult(context.Response, handlerResult);
            }
            else
            {
                // A null result is treated as an empty document and answered with 501 Not
                // Implemented.
                ErrorResponse(context.Response, "Read returned an empty document.", 501);
            }
        }

        /// <summary>
        /// Wraps the input stream with the declared content type and length; returns false only if
        /// building the BinaryDataObject throws.
        /// </summary>
        private bool ParseBody(HttpListenerRequest request, out IDataObject body)
        {
            body = null;
            bool parsed = false;

            try
            {
                body = new BinaryDataObject(request.InputStream, request.ContentType, request.ContentLength64);
                parsed = true;
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
            return parsed;
        }

        /// <summary>
        /// Builds the routing request. The method is upper-cased ("get" becomes "GET"), query keys
        /// are lower-cased while values keep their case (?Id=5 gives "id" = "5"), and entries
        /// without a key are skipped. Header names go into the same dictionary unchanged, so a
        /// header whose name equals a lower-cased query key makes Add throw, which ProcessRequest
        /// answers with 500.
        /// </summary>
        private IHttpRequest CreateRequest(HttpListenerContext context)
        {
            HttpMethod method = new HttpMethod(context.Request.HttpMethod.ToUpperInvariant());
            var queryValues = new Dictionary<string, string>();
            context.Request.QueryString.AllKeys
                .Where(key => !string.IsNullOrEmpty(key))
                .ToList()
                .ForEach(key => queryValues.Add(key.ToLowerInvariant(), context.Request.QueryString[key]));
            
            foreach (String headerName in context.Request.Headers.Keys.OfType<string>())
            {
                queryValues.Add(headerName, context.Request.Headers[headerName]);
            }

            var parameter = new QueryParameter(queryValues.AsEnumerable());

            // Passes this controller, the IRequestContextCallback implementation, into the
            // request, together with the URI kind taken from the listener URL and the name of the
            // context's user identity.
            IHttpRequest httpRequest = new HttpRequest(method, new RestUri(context.Request.Url.OriginalString, context.Request.Url.IsAbsoluteUri ? UriKind.Absolute : UriKind.Relative), this, parameter, context.User.Identity.Name);
            
            return httpRequest;
        }

    }
}

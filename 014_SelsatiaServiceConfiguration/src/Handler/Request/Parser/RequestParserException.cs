using System;

namespace Selsatia.Service.Configuration.Handler.Request.Parser
{
    /// <summary>
    /// Thrown by a request parser when the request can't be read; the controller answers 400.
    /// </summary>
    public class RequestParserException : Exception
    {
        public RequestParserException() : base("Request parameter could not be parsed.")
        {
        }

        public RequestParserException(string message) : base(message)
        {
        }
    }
}

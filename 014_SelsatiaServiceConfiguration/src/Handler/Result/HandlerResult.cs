using System.Collections.Generic;

namespace Selsatia.Service.Configuration.Handler.Result
{
    /// <summary>
    /// The answer of a handler: status code, message and extra response headers.
    /// </summary>
    public class HandlerResult
    {
        public const int StatusOk = 200;

        public const int StatusMethodNotAllowed = 405;

        public HandlerResult(int statusCode) : this(null, statusCode)
        {
        }

        public HandlerResult(string message, int statusCode)
        {
            this.Message = message;
            this.StatusCode = statusCode;
            this.AdditionalHeaders = new Dictionary<string, string>();
        }

        public string Message { get; internal set; }

        public int StatusCode { get; internal set; }

        public IDictionary<string, string> AdditionalHeaders { get; private set; }

        /// <summary>
        /// Status codes from 400 on are errors.
        /// </summary>
        public bool IsError()
        {
            return this.StatusCode >= 400;
        }
    }
}

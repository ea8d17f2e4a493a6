/*
 * Represents a failed service-connector request. One constructor records the request URI and HTTP
 * method and builds its own message text, which the Message override returns in place of the base
 * message. The other constructors leave URI, method and that text null, so Message returns
 * whatever text was given to the base constructor.
 */
using System;
using System.Globalization;
using System.Net.Http;
using System.Runtime.Serialization;

namespace Selsatia.Sollemex.Universal.Exceptions
{
    /// <summary>
    ///  ServiceConnector http-request exception
    /// </summary>
    [Serializable]
    public class ServiceConnectorException : ExpectedException
    {
        /// <summary>
        /// Set only by the URI/method constructor; while it is null, Message returns base.Message.
        /// </summary>
        private readonly string message;

        public ServiceConnectorException()
        {        }

        public ServiceConnectorException(string message) : base(message)
        { }

        public ServiceConnectorException(string message, Exception exception) : base(message, exception)
        { }

        /// <summary>
        /// Passes an empty message to the base and formats its own, e.g. "The request to {uri} with
        /// operation POST has failed".
        /// </summary>
        public ServiceConnectorException(string uri, HttpMethod action, Exception exception) : base(String.Empty, exception)
        {
            Action = action;
            Uri = uri;
            this.message = string.Format(CultureInfo.InvariantCulture, "The request to {0} with operation {1} has failed", Uri, Action);
        }

        protected ServiceConnectorException(SerializationInfo serializationInfo, StreamingContext context) : base(serializationInfo, context)
        { }

        /// <summary>
        /// Uri and Action stay null unless the URI/method constructor was used.
        /// </summary>
        public string Uri { get; }
        public HttpMethod Action { get; }
        public override string Message
        {
            get
            {
                if (message != null)
                    return message;
                return base.Message;
            }
        }
    }
}

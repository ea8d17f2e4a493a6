/*
 * Wraps a failed HTTP call as a service-connector exception that carries the numeric status code
 * and puts it at the front of the message text.
 */
using System;
using System.Runtime.Serialization;

namespace Selsatia.Sollemex.Universal.Exceptions
{
    public class HttpStatusCodeException : ServiceConnectorException
    {
        public HttpStatusCodeException()
        {
        }

        /// <summary>
        /// For 404 and "Not Found" the message becomes "Statuscode=404:Not Found". The empty check
        /// runs only after the base constructor has built the message, so a null or empty message
        /// throws ArgumentException and no instance is returned.
        /// </summary>
        public HttpStatusCodeException(int statusCode, string message) : base($"Statuscode={statusCode}:{message}")
        {
            if (string.IsNullOrEmpty(message))
            {
                throw new ArgumentException(nameof(message));
            }
            StatusCode = statusCode;
        }

        public HttpStatusCodeException(int statusCode, string message, Exception innerException) : base($"Statuscode={statusCode}:{message}", innerException)
        {
            if (string.IsNullOrEmpty(message))
            {
                throw new ArgumentException(nameof(message));
            }
            StatusCode = statusCode;
        }

        /// <summary>
        /// StatusCode keeps its default of 0 here and in the parameterless and serialization
        /// constructors.
        /// </summary>
        public HttpStatusCodeException(string message, Exception exception) : base(message, exception)
        {
        }

        protected HttpStatusCodeException(SerializationInfo serializationInfo, StreamingContext context) : base(serializationInfo, context)
        {
        }

        public int StatusCode { get; set; }
    }
}

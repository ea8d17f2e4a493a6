/*
 * Defines an exception for failed group address imports that can carry an optional numeric status
 * code along with its message.
 */
namespace Selsatia.Sollemex.Modules.KNXDataPoint.Exceptions
{
    using System;
    using System.Runtime.Serialization;
    using Selsatia.Sollemex.Universal.Exceptions;

    public class ImportGroupAddressesException : ExpectedException
    {
        private readonly int statusCode;

        public ImportGroupAddressesException(string message)
            : base(message)
        {
        }

        public ImportGroupAddressesException()
        {
        }

        public ImportGroupAddressesException(string message, Exception exception)
            : base(message, exception)
        {
        }

        /// <summary>
        /// Only this constructor stores a status code; every other constructor leaves it at the int
        /// default of 0.
        /// </summary>
        public ImportGroupAddressesException(string message, int statusCode)
            : base(message)
        {
            this.statusCode = statusCode;
        }

        protected ImportGroupAddressesException(SerializationInfo serializationInfo, StreamingContext context)
            : base(serializationInfo, context)
        {
        }

        /// <summary>
        /// Returns the value set at construction, so 0 means no code was given.
        /// </summary>
        public int StatusCode => this.statusCode;
    }
}

/*
 * Exception for failures while importing group addresses, derived from ExpectedException, that can
 * carry an integer status code along with the message.
 */
using System;
using System.Runtime.Serialization;

namespace Selsatia.Sollemex.Universal.Exceptions
{
    public class ImportGroupAddressesException : ExpectedException
    {
        private readonly int statusCode;

        public ImportGroupAddressesException(string message) : base(message)
        {
        }

        public ImportGroupAddressesException() : base()
        {
        }

        public ImportGroupAddressesException(string message, Exception exception) : base(message, exception)
        {
        }

        public ImportGroupAddressesException(string message, int statusCode) : base(message)
        {
            this.statusCode = statusCode;
        }

        protected ImportGroupAddressesException(SerializationInfo serializationInfo, StreamingContext context) : base(serializationInfo, context)
        {
        }

        /// <summary>
        /// StatusCode stays 0 unless the message-and-status-code constructor was used; the other
        /// four constructors never set it.
        /// </summary>
        public int StatusCode => statusCode;
    }
}

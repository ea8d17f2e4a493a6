using System;
using System.Runtime.Serialization;

namespace Selsatia.Sollemex.Universal.Exceptions
{
    /// <summary>
    /// Base exception for expected exceptions.
    /// </summary>
    public class ExpectedException : ExceptionBase
    {
        /// <summary>
        /// Default constructor to allow serialization.
        /// </summary>
        public ExpectedException()
        {
        }

        /// <summary>
        /// Exception constructor.
        /// </summary>
        /// <param name="message"> exception message.</param>
        public ExpectedException(string message) : base(message)
        {
        }

        /// <summary>
        /// Exception constructor.
        /// </summary>
        /// <param name="message"> exception message.</param>
        /// <param name="exception"> exception.</param>
        public ExpectedException(string message, Exception exception) : base(message, exception)
        {
        }

        /// <summary>
        /// Exception constructor.
        /// </summary>
        /// <param name="serializationInfo"> Serialization Info.</param>
        /// <param name="context"> Streaming context. </param>
        protected ExpectedException(SerializationInfo serializationInfo, StreamingContext context) : base(
            serializationInfo, context)
        {
        }
    }
}

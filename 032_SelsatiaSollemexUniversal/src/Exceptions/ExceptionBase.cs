using System;
using System.Runtime.Serialization;

namespace Selsatia.Sollemex.Universal.Exceptions
{
    /// <summary>
    /// Exception base for all exceptions thrown by the library.
    /// </summary>
    public class ExceptionBase : Exception
    {
        /// <summary>
        /// Default constructor to allow serialization.
        /// </summary>
        public ExceptionBase()
        {
        }

        /// <summary>
        /// Exception constructor.
        /// </summary>
        /// <param name="message"> exception message.</param>
        public ExceptionBase(string message) : base(message)
        {
        }

        /// <summary>
        /// Exception constructor.
        /// </summary>
        /// <param name="message"> exception message.</param>
        /// <param name="exception"> exception.</param>
        public ExceptionBase(string message, Exception exception) : base(message, exception)
        {
        }

        /// <summary>
        /// Exception constructor.
        /// </summary>
        /// <param name="serializationInfo"> Serialization Info.</param>
        /// <param name="context"> Streaming context. </param>
        protected ExceptionBase(SerializationInfo serializationInfo, StreamingContext context) : base(serializationInfo, context)
        {
        }
    }
}

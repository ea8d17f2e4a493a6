using System;
using System.Runtime.Serialization;

namespace Selsatia.Sollemex.Universal.Exceptions
{
    /// <summary>
    /// Exception which gets raised in case of a enum type conversion fails.
    /// </summary>
    public class EnumTypeConverterException : ExceptionBase
    {
        /// <summary>
        /// Default constructor to allow serialization.
        /// </summary>
        public EnumTypeConverterException()
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="message">Exception message.</param>
        public EnumTypeConverterException(string message):base(message)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message">Exception message.</param>
        /// <param name="exception">Nested exception.</param>
        public EnumTypeConverterException(string message, Exception exception):base(message,exception)
        {
        }

        /// <summary>
        /// Constructor to allow serialization.
        /// </summary>
        /// <param name="serializationInfo">Information for serialization.</param>
        /// <param name="context">Streaming context for serialization.</param>
        protected EnumTypeConverterException(SerializationInfo serializationInfo, StreamingContext context) : base(serializationInfo, context)
        {
        }
    }
}

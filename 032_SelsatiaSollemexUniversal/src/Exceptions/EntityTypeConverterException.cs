using System;
using System.Runtime.Serialization;

namespace Selsatia.Sollemex.Universal.Exceptions
{
    /// <summary>
    /// Exception which gets raised if the entity type conversion fails.
    /// </summary>
    public class EntityTypeConverterException : ExceptionBase
    {
        /// <summary>
        /// Default constructor to allow serialization.
        /// </summary>
        public EntityTypeConverterException()
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="message">Exception message.</param>
        public EntityTypeConverterException(string message) : base(message)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message">Exception message.</param>
        /// <param name="exception">Nested exception.</param>
        public EntityTypeConverterException(string message, Exception exception) : base(message, exception)
        {
        }

        /// <summary>
        /// Constructor to allow serialization.
        /// </summary>
        /// <param name="serializationInfo">Information for serialization.</param>
        /// <param name="context">Streaming context for serialization.</param>
        protected EntityTypeConverterException(SerializationInfo serializationInfo, StreamingContext context) : base(serializationInfo, context)
        {
        }
    }
}

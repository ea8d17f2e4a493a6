using System;
using System.Runtime.Serialization;
using Selsatia.Sollemex.Universal.Exceptions;

namespace Selsatia.Sollemex.Models.Exceptions
{
    /// <summary>
    /// Exception is thrown when a dynamic model cannot be constructed or an update could not be made.
    /// </summary>
    [Serializable]
    public class DynamicModelException : ExceptionBase
    {
        public DynamicModelException()
        {
        }

        public DynamicModelException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Keeps the underlying failure as the inner exception.
        /// </summary>
        public DynamicModelException(string message, Exception exception)
            : base(message, exception)
        {
        }

        /// <summary>
        /// Needed with [Serializable] so the runtime can rebuild the exception from serialized
        /// data. Without this constructor, deserializing it fails.
        /// </summary>
        protected DynamicModelException(SerializationInfo serializationInfo, StreamingContext context)
            : base(serializationInfo, context)
        {
        }
    }
}

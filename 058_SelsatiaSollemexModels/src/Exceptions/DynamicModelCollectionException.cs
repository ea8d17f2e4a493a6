/*
 * Defines a serializable exception for failed model collection updates; each constructor hands its
 * arguments straight to ExceptionBase and adds no state of its own.
 */
using System;
using System.Runtime.Serialization;
using Selsatia.Sollemex.Universal.Exceptions;

namespace Selsatia.Sollemex.Models.Exceptions
{
    /// <summary>
    /// Exception is thrown when a model collection cannot be updated.
    /// </summary>
    [Serializable]
    public class DynamicModelCollectionException : ExceptionBase
    {
        public DynamicModelCollectionException()
        {
        }

        public DynamicModelCollectionException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Passes the underlying failure on to the base along with the message.
        /// </summary>
        public DynamicModelCollectionException(string message, Exception exception)
            : base(message, exception)
        {
        }

        /// <summary>
        /// Called during deserialization to rebuild the exception from the stored serialization
        /// data.
        /// </summary>
        protected DynamicModelCollectionException(SerializationInfo serializationInfo, StreamingContext context)
            : base(serializationInfo, context)
        {
        }
    }
}

/*
 * Defines a serializable exception for failed project invitation operations; each constructor
 * forwards its arguments unchanged to ExceptionBase and adds no fields.
 */
using System;
using System.Runtime.Serialization;
using Selsatia.Sollemex.Universal.Exceptions;

namespace Selsatia.Sollemex.Models.Exceptions
{
    /// <summary>
    /// Exception is thrown when a project invitation operation fails.
    /// </summary>
    [Serializable]
    public class GptProjectInvitationException : ExceptionBase
    {
        public GptProjectInvitationException()
        {
        }

        public GptProjectInvitationException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Hands the triggering exception to the base together with the message.
        /// </summary>
        public GptProjectInvitationException(string message, Exception exception)
            : base(message, exception)
        {
        }

        /// <summary>
        /// Invoked when deserializing, restoring the exception from its serialized data.
        /// </summary>
        protected GptProjectInvitationException(SerializationInfo serializationInfo, StreamingContext context)
            : base(serializationInfo, context)
        {
        }
    }
}

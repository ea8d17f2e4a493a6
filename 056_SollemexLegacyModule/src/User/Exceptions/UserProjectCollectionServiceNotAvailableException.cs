/*
 * An ExpectedException that records, as text, the base address of a service alongside its message.
 * ServiceUrl is set only by the message-and-Uri constructor and stays null after the other
 * constructors.
 */
using System;
using System.Runtime.Serialization;
using Selsatia.Sollemex.Universal.Exceptions;

namespace Sollemex.LegacyModule.User.Exceptions
{
    public sealed class UserProjectCollectionServiceNotAvailableException : ExpectedException
    {
        public string ServiceUrl { get; private set; }

        #region Constructors and Destructors

        public UserProjectCollectionServiceNotAvailableException()
        {
        }

        public UserProjectCollectionServiceNotAvailableException(string message, Uri projectBaseUri)
            : base(message)
        {
            // ToString gives the Uri's display form; a null projectBaseUri throws
            // NullReferenceException here, before the exception can be constructed.
            ServiceUrl = projectBaseUri.ToString();
        }

        public UserProjectCollectionServiceNotAvailableException(string message, Exception exception)
            : base(message, exception)
        {
        }

        public UserProjectCollectionServiceNotAvailableException(
            SerializationInfo serializationInfo, StreamingContext context)
            : base(serializationInfo, context)
        {
        }

        #endregion
    }
}

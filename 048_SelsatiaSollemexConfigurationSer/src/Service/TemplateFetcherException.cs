/*
 * Exception for template fetching errors, with parameterless, message, message-plus-inner and
 * serialization constructors that each pass straight to ExceptionBase.
 */
using System;
using System.Runtime.Serialization;
using Selsatia.Sollemex.Universal.Exceptions;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Service
{
    public class TemplateFetcherException : ExceptionBase
    {
        public TemplateFetcherException()
        {
        }

        public TemplateFetcherException(string message)
            : base(message)
        {
        }

        public TemplateFetcherException(string message, Exception exception)
            : base(message, exception)
        {
        }

        /// <summary>
        /// Used when the exception is deserialized.
        /// </summary>
        protected TemplateFetcherException(SerializationInfo serializationInfo, StreamingContext context)
            : base(serializationInfo, context)
        {
        }
    }
}

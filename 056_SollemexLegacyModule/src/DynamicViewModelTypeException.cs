/*
 * Exception type deriving from ExceptionBase with four constructors: none, a message, a message
 * plus inner exception, and the protected serialization constructor that lets the [Serializable]
 * type be rebuilt from SerializationInfo.
 */
namespace Sollemex.LegacyModule
{
    using System;
    using System.Runtime.Serialization;
    using Selsatia.Sollemex.Universal.Exceptions;

    [Serializable]
    public class DynamicViewModelTypeException : ExceptionBase
    {
        public DynamicViewModelTypeException() 
        {
        }

        public DynamicViewModelTypeException(string message) 
            : base(message)
        {
        }

        public DynamicViewModelTypeException(string message, Exception exception) 
            : base(message, exception)
        {
        }

        protected DynamicViewModelTypeException(SerializationInfo serializationInfo, StreamingContext context) 
            : base(serializationInfo, context)
        {
        }
    }
}

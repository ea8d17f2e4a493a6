/*
 * Exception type for errors in the user project collection. Each of its constructors forwards its
 * arguments to ExceptionBase.
 */
using System;
using System.Runtime.Serialization;
using Selsatia.Sollemex.Universal.Exceptions;


namespace Sollemex.LegacyModule.Project.ViewModel
{
    public class UserProjectCollectionException : ExceptionBase
    {
        public UserProjectCollectionException() { }
        public UserProjectCollectionException(string message) : base(message) { }
        public UserProjectCollectionException(string message, Exception exception) : base(message, exception) { }
        /// <summary>
        /// The protected serialization constructor lets the exception be rebuilt from
        /// SerializationInfo when it is deserialized.
        /// </summary>
        protected UserProjectCollectionException(SerializationInfo serializationInfo, StreamingContext context) : base(serializationInfo, context) { }
    }
}

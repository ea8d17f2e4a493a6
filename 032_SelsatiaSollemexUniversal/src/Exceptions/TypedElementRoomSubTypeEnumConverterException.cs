/*
 * An ExceptionBase subclass with no members of its own; its four constructors forward message,
 * inner exception or serialization data unchanged to the matching base constructors, so only its
 * type sets it apart.
 */
using System;
using System.Runtime.Serialization;

namespace Selsatia.Sollemex.Universal.Exceptions
{
    /// <summary>
    ///     The custom exception for TypedElementRoomSubTypeEnumConverter exception.
    /// </summary>
    public class TypedElementRoomSubTypeEnumConverterException : ExceptionBase
    {
        public TypedElementRoomSubTypeEnumConverterException()
        {
        }

        public TypedElementRoomSubTypeEnumConverterException(string message)
            : base(message)
        {
        }

        public TypedElementRoomSubTypeEnumConverterException(string message, Exception exception)
            : base(message, exception)
        {
        }

        /// <summary>
        /// Serialization constructor, used when an instance is rebuilt from SerializationInfo; both
        /// arguments go to the base unchanged.
        /// </summary>
        protected TypedElementRoomSubTypeEnumConverterException(SerializationInfo serializationInfo,
                                                                StreamingContext context)
            : base(serializationInfo, context)
        {
        }
    }
}

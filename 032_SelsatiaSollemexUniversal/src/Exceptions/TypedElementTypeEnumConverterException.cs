/*
 * ExceptionBase subclass with no members of its own; each constructor forwards its message, inner
 * exception or serialization data unchanged to the matching base constructor, so only its type
 * distinguishes it.
 */
using System;
using System.Runtime.Serialization;

namespace Selsatia.Sollemex.Universal.Exceptions
{
    public class TypedElementTypeEnumConverterException : ExceptionBase
    {
        public TypedElementTypeEnumConverterException()
        {
        }

        public TypedElementTypeEnumConverterException(string message)
            : base(message)
        {
        }

        public TypedElementTypeEnumConverterException(string message, Exception exception)
            : base(message, exception)
        {
        }

        protected TypedElementTypeEnumConverterException(SerializationInfo serializationInfo, StreamingContext context)
            : base(serializationInfo, context)
        {
        }
    }
}

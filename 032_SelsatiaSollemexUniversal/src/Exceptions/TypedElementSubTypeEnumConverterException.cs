/*
 * An ExceptionBase subclass with no members of its own. Its four constructors forward message,
 * inner exception or serialization data unchanged to the matching base constructors, so only its
 * type sets it apart.
 */
using System;
using System.Runtime.Serialization;

namespace Selsatia.Sollemex.Universal.Exceptions
{
    /// <summary>
    ///     The custom exception for TypedElementSubTypeEnumConverter exception.
    /// </summary>
    public class TypedElementSubTypeEnumConverterException : ExceptionBase
    {
        public TypedElementSubTypeEnumConverterException()
        {
        }

        public TypedElementSubTypeEnumConverterException(string message)
            : base(message)
        {
        }

        public TypedElementSubTypeEnumConverterException(string message, Exception exception)
            : base(message, exception)
        {
        }

        /// <summary>
        /// Protected serialization constructor for rebuilding an instance from SerializationInfo;
        /// it passes both arguments to the base.
        /// </summary>
        protected TypedElementSubTypeEnumConverterException(SerializationInfo serializationInfo,
                                                            StreamingContext context)
            : base(serializationInfo, context)
        {
        }
    }
}

/*
 * Exception type derived from ExceptionBase that adds no members. Each of its four constructors
 * passes its arguments straight to the matching base constructor, so it can be caught apart from
 * other exceptions only by its type.
 */
using System;
using System.Runtime.Serialization;

namespace Selsatia.Sollemex.Universal.Exceptions
{
    public class QualifiedNameConverterException : ExceptionBase
    {
        public QualifiedNameConverterException()
        {
        }

        public QualifiedNameConverterException(string message)
            : base(message)
        {
        }

        public QualifiedNameConverterException(string message, Exception exception)
            : base(message, exception)
        {
        }

        protected QualifiedNameConverterException(SerializationInfo serializationInfo, StreamingContext context)
            : base(serializationInfo, context)
        {
        }
    }
}

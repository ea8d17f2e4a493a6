/*
 * Defines the exception type for errors raised while interpreting XML, carrying an optional
 * message and inner cause.
 */
using System;
using System.Runtime.Serialization;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Exceptions
{
    using System;

    /// <summary>
    /// Internal, so only this assembly can throw or catch it by type; the protected constructor
    /// rebuilds an instance from serialized exception data.
    /// </summary>
    internal class XmlInterpreterException : Exception
    {
        /// <summary>
        /// 	Konstruktor
        /// </summary>
        public XmlInterpreterException()
        {
        }

        /// <summary>
        /// 	Konstruktor
        /// </summary>
        public XmlInterpreterException(String message)
            : base(message)
        {
        }

        /// <summary>
        /// 	Konstruktor
        /// </summary>
        public XmlInterpreterException(String message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// 	Konstruktor
        /// </summary>
        protected XmlInterpreterException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}

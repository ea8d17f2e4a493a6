using System;

namespace Selsatia.Service.Configuration.Xml
{
    /// <summary>
    /// Class XmlDocumentModelException.
    /// </summary>
    public class XmlDocumentModelException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="XmlDocumentModelException"/> class.
        /// </summary>
        /// <param name="message">message description</param>
        public XmlDocumentModelException(string message) : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="XmlDocumentModelException"/> class.
        /// </summary>
        /// <param name="message">message description</param>
        /// <param name="innerException">innerException description</param>
        public XmlDocumentModelException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}

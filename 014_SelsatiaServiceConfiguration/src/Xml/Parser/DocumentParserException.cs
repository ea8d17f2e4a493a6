using System;

namespace Selsatia.Service.Configuration.Xml.Parser
{
    /// <summary>
    /// Class DocumentParserException.
    /// </summary>
    public class DocumentParserException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentParserException"/> class.
        /// </summary>
        /// <param name="message">message description</param>
        public DocumentParserException(string message) : base(message)
        {
        }
    }
}

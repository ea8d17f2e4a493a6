/*
 * Reports a failure to parse an association document. The single-argument constructor passes a
 * null inner exception.
 */
using System;

namespace Selsatia.Service.Configuration.Dto.Association
{
    public class AssociationDocumentParserException : Exception
    {
        public AssociationDocumentParserException(string message, Exception innerException) : base(message, innerException)
        {
        }

        public AssociationDocumentParserException(string message) : this(message, null)
        {
        }
    }
}

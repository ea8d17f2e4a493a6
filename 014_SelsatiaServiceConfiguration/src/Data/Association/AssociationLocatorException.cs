/*
 * Exception that carries, beside its message and optional inner exception, the URI string it was
 * raised for, readable afterwards through the Uri property.
 */
using System;

namespace Selsatia.Service.Configuration.Data.Association
{
    public class AssociationLocatorException : Exception
    {
        public AssociationLocatorException(string uri, string message) : base(message)
        {
            Uri = uri;
        }

        public AssociationLocatorException(string uri, string message, Exception innerException)
            : base(message, innerException)
        {
            Uri = uri;
        }

        public string Uri { get; private set; }
    }
}

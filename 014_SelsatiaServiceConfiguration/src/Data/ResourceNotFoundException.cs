/*
 * Signals a missing resource as a DataContextException, built from a url and message or from a
 * message and an inner exception.
 */
using System;

namespace Selsatia.Service.Configuration.Data
{
    public class ResourceNotFoundException : DataContextException
    {
        public ResourceNotFoundException(string url, string message) : base(url, message) { }
        public ResourceNotFoundException(string message, Exception innerException) : base(message, innerException) { }
    }
}

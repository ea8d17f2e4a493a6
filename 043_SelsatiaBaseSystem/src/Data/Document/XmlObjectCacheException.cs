/*
 * ObjectCacheException subclass whose four constructors pass a message, an inner exception, an
 * ExceptionReason, or all three, straight to the base.
 */
using Selsatia.BaseSystem.Repository;

namespace Selsatia.BaseSystem.Data.Document
{
    public class XmlObjectCacheException : ObjectCacheException
    {
        public XmlObjectCacheException(string message)
            : base(message)
        {
        }

        public XmlObjectCacheException(string message, System.Exception innerException)
            : base(message, innerException)
        {
        }

        public XmlObjectCacheException(ExceptionReason reason)
            : base(reason)
        {
        }

        public XmlObjectCacheException(string message, System.Exception innerException, ExceptionReason reason)
            : base(message, innerException, reason)
        {
        }
    }
}

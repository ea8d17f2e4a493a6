/*
 * DataException subclass, named for a missing primary key, that carries a message and optionally
 * an inner exception.
 */
using System;

namespace Selsatia.BaseSystem.Data.Association
{
    public class PrimaryKeyDoesNotExistException : DataException
    {
        public PrimaryKeyDoesNotExistException(string message)
            : base(message)
        {
        }

        public PrimaryKeyDoesNotExistException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}

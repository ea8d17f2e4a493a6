/*
 * An exception type that carries only a message and no inner exception.
 */
using System;

namespace Selsatia.Service.Configuration.Data
{
    public class SqliteRepositoryException : Exception
    {
        public SqliteRepositoryException(string message) : base(message) { }
    }
}

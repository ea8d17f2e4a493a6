/*
 * An exception type for the undo repositories, carrying a message and, optionally, the exception
 * that caused it.
 */
using Selsatia.BaseSystem.Data;
using System;

namespace Selsatia.Service.Configuration.Data.Undo
{
    public class UndoRepositoryException : Exception
    {
        public UndoRepositoryException(string message) : base(message){}
        public UndoRepositoryException(string message, Exception innerException) : base(message, innerException){}
    }
}

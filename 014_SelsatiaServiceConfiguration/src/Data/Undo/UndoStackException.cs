using System;

namespace Selsatia.Service.Configuration.Data.Undo
{
    /// <summary>
    /// Thrown when an undo or redo target is not on the stack.
    /// </summary>
    public class UndoStackException : Exception
    {
        public UndoStackException(string message) : base(message)
        {
        }
    }
}

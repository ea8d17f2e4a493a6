using System;
using System.Windows.Input;

namespace Selsatia.Sollemex.Universal.Interfaces
{
    /// <summary>
    /// Creates the scope of a mouse cursor, implemented by MouseCursorFactory.
    /// </summary>
    public interface IMouseCursorFactory
    {
        /// <summary>
        /// No cursor given means the wait cursor, as MouseCursor.Create.
        /// </summary>
        IDisposable Create(Cursor cursor = null);
    }
}

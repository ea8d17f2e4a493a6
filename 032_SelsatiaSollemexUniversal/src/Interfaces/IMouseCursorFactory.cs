using System;
using System.Windows.Input;

namespace Selsatia.Sollemex.Universal.Interfaces
{
    /// <summary>
    /// Creates the scope of a mouse cursor, implemented by MouseCursorFactory.
    /// </summary>
    public interface IMouseCursorFactory
    {
        IDisposable Create(Cursor cursor);
    }
}

using System;
using System.Windows.Input;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.Universal
{
    /// <summary>
    /// <see cref="IMouseCursorFactory"/> over <see cref="MouseCursor"/>.
    /// </summary>
    public class MouseCursorFactory : IMouseCursorFactory
    {
        public IDisposable Create(Cursor cursor = null)
        {
            return MouseCursor.Create(cursor);
        }
    }
}

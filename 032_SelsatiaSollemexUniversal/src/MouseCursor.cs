using System;
using System.Windows.Input;

namespace Selsatia.Sollemex.Universal
{
    /// <summary>
    /// Shows a mouse cursor over the whole application until disposed, then restores the one that
    /// was shown before: using (MouseCursor.Create()) { ... }. No cursor given means the wait
    /// cursor.
    /// </summary>
    public sealed class MouseCursor : IDisposable
    {
        private readonly Cursor previousCursor;

        private MouseCursor(Cursor cursor)
        {
            previousCursor = Mouse.OverrideCursor;
            Mouse.OverrideCursor = cursor ?? Cursors.Wait;
        }

        public static IDisposable Create(Cursor cursor = null)
        {
            return new MouseCursor(cursor);
        }

        public void Dispose()
        {
            Mouse.OverrideCursor = previousCursor;
        }
    }
}

using System;
using System.Windows.Input;

namespace SdaWindowsClient
{
    /// <summary>
    /// Shows the wait cursor over the whole application until the returned object is disposed.
    /// </summary>
    public static class MouseService
    {
        public static IDisposable GetWaitCursor()
        {
            return new WaitCursor();
        }

        private sealed class WaitCursor : IDisposable
        {
            private readonly Cursor _previous = Mouse.OverrideCursor;

            public WaitCursor()
            {
                Mouse.OverrideCursor = Cursors.Wait;
            }

            public void Dispose()
            {
                Mouse.OverrideCursor = _previous;
            }
        }
    }
}

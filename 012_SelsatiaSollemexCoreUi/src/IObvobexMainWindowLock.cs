using System;

namespace Selsatia.Sollemex.Core.Ui
{
    /// <summary>
    /// Held while a modal dialog is open; disposing it restores the main window's state.
    /// </summary>
    public interface IObvobexMainWindowLock : IDisposable
    {
    }
}

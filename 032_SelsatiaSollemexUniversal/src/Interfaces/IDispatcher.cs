using System;
using System.Windows.Threading;

namespace Selsatia.Sollemex.Universal.Interfaces
{
    /// <summary>
    /// Runs actions on the UI thread, implemented by DispatcherWrapper.
    /// </summary>
    public interface IDispatcher
    {
        void Action(Action action, DispatcherPriority priority = DispatcherPriority.Normal, bool async = true);

        Action<T> Action<T>(Action<T> action, DispatcherPriority priority = DispatcherPriority.Normal, bool async = true);
    }
}

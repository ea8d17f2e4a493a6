using System;
using System.Windows.Threading;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.Universal.Helper
{
    /// <summary>
    /// This class is just a middleman wrapping a static class
    /// </summary>
    public class DispatcherWrapper : IDispatcher
    {
        /// <inheritdoc />
        public void Action(Action action, DispatcherPriority priority = DispatcherPriority.Normal, bool async = true)
        {
            // Forwards unchanged to the static Dispatch class, so callers can depend on
            // IDispatcher instead of the static call.
            Dispatch.Action(action, priority, async);
        }

        /// <inheritdoc cref="IDispatcher.Action{T}" />
        public Action<T> Action<T>(Action<T> action, DispatcherPriority priority = DispatcherPriority.Normal, bool async = true)
        {
            return Dispatch.Action(action, priority, async);
        }
    }
}

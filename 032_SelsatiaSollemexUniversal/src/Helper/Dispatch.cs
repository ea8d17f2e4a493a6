using System;
using System.Windows;
using System.Windows.Threading;

namespace Selsatia.Sollemex.Universal.Helper
{
    /// <summary>
    /// Runs actions on the WPF application's dispatcher, or on a captured dispatcher when no
    /// Application exists.
    /// </summary>
    public static class Dispatch
    {
        private static Dispatcher staticDispatcher;
        private static Dispatcher MainDispatcher => Application.Current == null ? staticDispatcher : Application.Current.Dispatcher;

        /// <summary>
        /// By default the action is queued even when already on the UI thread. With async false it
        /// runs right away on the UI thread and otherwise blocks until it completes. With shouldInvokeRecursive a call made
        /// on the UI thread runs right away, also when async.
        /// </summary>
        public static void Action(Action theAction, DispatcherPriority priority = DispatcherPriority.Normal, bool async = true, bool shouldInvokeRecursive = false)
        {
            if (ShouldExecuteInCurrentThread(async) || (shouldInvokeRecursive && MainDispatcher.CheckAccess()))
            {
                theAction();
                return;
            }

            if (async)
                MainDispatcher.BeginInvoke(priority, theAction);
            else MainDispatcher.Invoke(priority, theAction);
        }

        /// <summary>
        /// Returns a wrapper. Marshalling happens each time the wrapper is called, not when this
        /// method is called.
        /// </summary>
        public static Action<T> Action<T>(Action<T> theAction, DispatcherPriority priority = DispatcherPriority.Normal, bool async = true)
        {
            return (p1) =>
            {
                if (ShouldExecuteInCurrentThread(async))
                {
                    theAction(p1);
                    return;
                }

                if (async)
                    MainDispatcher.BeginInvoke(theAction, priority, p1);
                else MainDispatcher.Invoke(theAction, priority, p1);
            };
        }
        
        /// <summary>
        /// Stores the dispatcher of the calling thread, for use when Application.Current is null.
        /// </summary>
        internal static Dispatcher CatchDispatcher()
        {
            staticDispatcher = Dispatcher.CurrentDispatcher;
            return staticDispatcher;
        }

        internal static void ReleaseDispatcher()
        {
            staticDispatcher = null;
        }

        private static bool ShouldExecuteInCurrentThread(bool async)
        {
            // With no dispatcher at all, the action runs on the calling thread even when async is
            // requested.
            if (Application.Current == null && staticDispatcher == null)
                return true;

            return MainDispatcher.CheckAccess() && !async;
        }
    }
}

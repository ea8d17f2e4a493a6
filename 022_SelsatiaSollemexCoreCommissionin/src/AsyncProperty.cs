namespace Selsatia.Sollemex.Core.Commissioning
{
    using System;
    using System.Threading.Tasks;
    using log4net;
    using Universal.Logging;

    /// <summary>
    /// Loads a property value from a task without blocking the caller: the default stands until the task completes.
    /// </summary>
    internal static class AsyncProperty
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(AsyncProperty));

        /// <summary>
        /// Runs the task to its end; a failure is logged.
        /// </summary>
        public static void Load(Task task)
        {
            task?.ContinueWith(t => Log.Error("Loading failed", t.Exception), TaskContinuationOptions.OnlyOnFaulted);
        }

        /// <summary>
        /// Sets the default now and the task's result once it is there; a failed task leaves the default.
        /// </summary>
        public static void Load<T>(Task<T> task, T defaultValue, Action<T> setValue)
        {
            setValue(defaultValue);
            task?.ContinueWith(t =>
            {
                if (t.IsFaulted)
                {
                    Log.Error("Loading failed", t.Exception);
                }
                else if (!t.IsCanceled)
                {
                    setValue(t.Result);
                }
            }, TaskContinuationOptions.ExecuteSynchronously);
        }
    }
}

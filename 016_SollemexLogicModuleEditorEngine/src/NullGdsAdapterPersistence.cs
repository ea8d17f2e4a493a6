namespace Sollemex.LogicModule.Editor.Engine
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Threading.Tasks;
    using global::LogicModule.Engine.Core.Interfaces;

    /// <summary>
    /// An implementation of the <see cref="IGdsAdapterPersistence"/> interface for the editor that always returns null.
    /// </summary>
    [Serializable]
    public class NullGdsAdapterPersistence : IGdsAdapterPersistence
    {
        /// <inheritdoc />
        [SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "Required by the interface.")]
        public Task SetAppValueAsync(string key, string value)
        {
            // Every call completes at once and does nothing. Nothing is stored, and keys are not
            // checked, so null keys pass too.
            return CompletedTask(true);
        }

        /// <inheritdoc />
        [SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "Required by the interface.")]
        public Task<string> GetAppValueAsync(string key)
        {
            // A read always yields null, as if the key had never been set.
            return CompletedTask<string>(null);
        }

        /// <inheritdoc />
        [SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "Required by the interface.")]
        public Task DeleteAppValueAsync(string key)
        {
            return CompletedTask(true);
        }

        /// <summary>
        /// Create a <see cref="Task"/> that is already completed with the given result.
        /// </summary>
        /// <typeparam name="T">The type of the result.</typeparam>
        /// <param name="result">The result.</param>
        /// <returns>The newly created task</returns>
        private static Task<T> CompletedTask<T>(T result)
        {
            // The task is created already finished, so awaiting callers continue on the same call
            // with no scheduling.
            var tcs = new TaskCompletionSource<T>();
            tcs.SetResult(result);
            return tcs.Task;
        }
    }
}

namespace Sollemex.LogicModule.Editor.Engine
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Threading.Tasks;
    using global::LogicModule.Engine.Core.Interfaces;

    /// <summary>
    /// An implementation of the <see cref="IGdsAdapterPersistence"/> interface for the editor that uses an in memory dictionary to store the values.
    /// </summary>
    /// <remarks> Just for testing and simulation purposes.</remarks>
    [Serializable]
    public class SimulationGdsAdapterPersistence : IGdsAdapterPersistence
    {
        /// <summary>
        /// The storage.
        /// </summary>
        private readonly Dictionary<string, string> storage = new Dictionary<string, string>();

        /// <inheritdoc />
        public Task SetAppValueAsync(string key, string value)
        {
            // Only null keys are rejected; an empty string is accepted as a normal key.
            ValidateParameters(key);

            // The indexer adds or overwrites. A null value is stored as is and reads back as null.
            this.storage[key] = value;

            return CompletedTask(true);
        }

        /// <inheritdoc />
        [SuppressMessage("Design", "GCop142:Return Task<T>.FromResult instead of null", Justification = "Null is valid.")]
        public Task<string> GetAppValueAsync(string key)
        {
            ValidateParameters(key);

            // A missing key leaves result null, so an unset key and a stored null look the same to
            // the caller.
            this.storage.TryGetValue(key, out string result);

            return CompletedTask(result);
        }

        /// <inheritdoc />
        public Task DeleteAppValueAsync(string key)
        {
            ValidateParameters(key);

            // Removing a missing key does nothing and does not throw.
            this.storage.Remove(key);

            return CompletedTask(true);
        }

        /// <summary>
        /// Validate the parameters of the functions in this interface.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <exception cref="ArgumentNullException">One of the given parameters is null.</exception>
        private static void ValidateParameters(string key)
        {
            // A null key is rejected here with ArgumentNullException, before the dictionary would
            // throw.
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }
        }

        /// <summary>
        /// Create a <see cref="Task"/> that is already completed with the given result.
        /// </summary>
        /// <typeparam name="T">The type of the result.</typeparam>
        /// <param name="result">The result.</param>
        /// <returns>The newly created task</returns>
        private static Task<T> CompletedTask<T>(T result)
        {
            var tcs = new TaskCompletionSource<T>();
            tcs.SetResult(result);
            return tcs.Task;
        }
    }
}

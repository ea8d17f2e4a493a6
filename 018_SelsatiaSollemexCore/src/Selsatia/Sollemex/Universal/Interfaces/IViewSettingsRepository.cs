namespace Selsatia.Sollemex.Universal.Interfaces {
    /// <summary>
    /// Provides access to the view settings.
    /// </summary>
    public interface IViewSettingsRepository {
        /// <summary>
        /// Gets the value at the specified key.
        /// </summary>
        /// <typeparam name="T">The type of the value.</typeparam>
        /// <param name="key">The key.</param>
        /// <returns>The retrieved value.</returns>
        T Get<T>(string key);

        /// <summary>
        /// Sets a new value for the specified key.
        /// </summary>
        /// <typeparam name="T">The type of the value.</typeparam>
        /// <param name="key">The key.</param>
        /// <param name="value">The new value.</param>
        void Set<T>(string key, T value);

        /// <summary>
        /// Determines whether the specified key is contained.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns>True, if the key is given.</returns>
        bool Contains(string key);
    }
}

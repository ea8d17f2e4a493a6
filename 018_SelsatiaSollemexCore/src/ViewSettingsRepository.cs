namespace Selsatia.Sollemex.Core
{
    using System.Collections.Generic;
    using Contracts;
    using Universal.Properties;

    /// <summary>
    /// Generic configuration repository for the expressions of view logic
    /// </summary>
    public class ViewSettingsRepository : IViewSettingsRepository
    {
        /// <summary>
        /// Holds all persistent and none-Persistent key-value pair
        /// </summary>
        private readonly IDictionary<string, object> internalDictionary = new Dictionary<string, object>();

        /// <summary>
        /// Gets the value for the given key
        /// </summary>
        /// <typeparam name="T">the type of the value for the given key</typeparam>
        /// <param name="key">the key for getting the value</param>
        /// <returns>the value or if it does not exist the default of T</returns>
        public T Get<T>(string key)
        {
            // Missing keys give default(T); a stored value of another type throws
            // InvalidCastException on the cast below.
            if (internalDictionary.ContainsKey(key))
            {
                return (T)internalDictionary[key];
            }

            return default(T);
        }

        /// <summary>
        /// Sets the given value for the given key
        /// </summary>
        /// <typeparam name="T">the type of the value for the given key</typeparam>
        /// <param name="key">the key for getting the value</param>
        /// <param name="value">the value we want to save with the given key</param>
        public void Set<T>(string key, T value)
        {
            // Overwrites an existing key instead of calling Add, which would throw on a duplicate.
            if (internalDictionary.ContainsKey(key))
            {
                internalDictionary[key] = value;
                return;
            }

            internalDictionary.Add(key, value);
        }

        /// <summary>
        /// Sets the given value for the given key
        /// </summary>
        /// <typeparam name="T">the type of the value for the given key</typeparam>
        /// <param name="key">the key for getting the value</param>
        /// <param name="value">the value we want to save with the given key</param>
        public void SetWithPersistence<T>(string key, T value)
        {
            // Only keys that already exist as user settings are accepted; for any other key the
            // call does nothing, and the in-memory value is not updated either.
            if (Settings.Default.Properties[key] == null || Settings.Default[key] == null)
            {
                return;
            }

            if (internalDictionary.ContainsKey(key))
            {
                internalDictionary[key] = value;
            }
            else
            {
                internalDictionary.Add(key, value);
            }

            // This updates the in-memory settings object only; the value reaches disk only if
            // Settings.Default is saved elsewhere.
            Settings.Default[key] = value;
        }

        /// <summary>
        /// Gets the value for the given key
        /// </summary>
        /// <typeparam name="T">the type of the value for the given key</typeparam>
        /// <param name="key">the key for getting the value</param>
        /// <returns>the value or if it does not exist the default of T</returns>
        public T GetWithPersistence<T>(string key)
        {
            // Reads straight from user settings and ignores the in-memory dictionary, so a value
            // set with Set is never seen here.
            if (Settings.Default.Properties[key] == null || Settings.Default[key] == null)
            {
                return default(T);
            }

            return (T)Settings.Default[key];
        }

        /// <summary>
        /// Checks if an value exists.
        /// </summary>
        /// <param name="key">the key for getting the value</param>
        /// <returns>true, if this dictionary contains the specified key, otherwise false</returns>
        public bool Contains(string key)
        {
            // Checks only the in-memory dictionary, not persisted settings.
            return internalDictionary.ContainsKey(key);
        }
    }
}

namespace Selsatia.BaseSystem.Threading
{
    /// <summary>
    ///     Defines a global lock writer lock pool.
    /// </summary>
    public interface IGlobalLockPool
    {
        /// <summary>
        ///     Removes the lock for the specified key.
        /// </summary>
        /// <param name="key">The key.</param>
        void RemoveLock(string key);

        /// <summary>
        ///     Locks the writer for the specified key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns>
        ///     A <see cref="GlobalWriterLock" /> that will unlock the writer
        ///     once it is disposed off.
        /// </returns>
        GlobalWriterLock LockWriter(string key);

        /// <summary>
        ///     Locks the reader for the specified key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns>
        ///     A <see cref="GlobalReaderLock" /> that will unlock the writer
        ///     once it is disposed off.
        /// </returns>
        GlobalReaderLock LockReader(string key);
    }
}

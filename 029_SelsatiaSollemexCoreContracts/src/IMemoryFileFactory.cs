using System.IO;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using System;

namespace Selsatia.Sollemex.Core.Contracts
{
    /// <summary>
    /// Gives file access over archive content held in memory.
    /// </summary>
    public interface IMemoryFileFactory
    {
        /// <summary>
        /// Creates the instance out of the stored memory file.
        /// </summary>
        /// <param name="archiveName">Name of the archive to filter only subfiles of the archive.</param>
        /// <param name="filter">The filter.</param>
        /// <exception cref="ArgumentNullException">Thrown, if <paramref name="archiveName"/> is <value>null</value></exception>
        IFileAccess Create(string archiveName, Predicate<string> filter = null);
        /// <summary>
        /// Reads the archive from a stream instead of a stored name.
        /// </summary>
        IFileAccess Create(Stream archiveStream, Predicate<string> filter = null);
    }
}

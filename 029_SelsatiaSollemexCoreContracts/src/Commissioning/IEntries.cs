using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Import;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Universal.Types;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Contracts.Commissioning
{
    /// <summary>
    /// Archive of device, snapshot or service entries, addressed by IKey. The indexer returns null
    /// when nothing matches. Add and Remove return the key of the affected entry.
    /// UpdateAndReplaceKey renames an entry by swapping one file name segment and reports whether
    /// it did. GetFiles filters by qualified name segments. GetFile reads one file from the GZip
    /// archive. Save writes the backup file.
    /// </summary>
    public interface IEntries
    {
        /// <summary>
        /// Gets the name of the FileEntry
        /// </summary>
        string FileName { get; }

        /// <summary>
        /// Enumerates all entries.
        /// </summary>
        IEnumerable<IEntry> Entries { get; }

        /// <summary>
        /// Enumerates all entries as import entries.
        /// </summary>
        IEnumerable<Import.IEntry> ImportEntries { get; }

        /// <summary>
        /// Indexer into an archive of device, snapshot or service entries
        /// </summary>
        /// <param name="path">The relative uri of the entry.</param>
        /// <returns>Null if no such entry could be found.</returns>
        IEntry this[IKey path] { get; }

        /// <summary>
        /// Find an entry by the given Key
        /// </summary>
        Import.IEntry GetBy(IKey key);

        /// <summary>
        /// Updates the entry addressed by the fully qualified name and replaces the given obsolete file name segment with a new, appropriate one.
        /// </summary>
        /// <param name="fileName">The fully qualified file name of an association or a binary entry.</param>
        /// <param name="obsoleteFileNameSegment">The segment of the file name that should be replaced by the new one.</param>
        /// <param name="newFileNameSegment">The new segment of the file name that should replace the given segment in the original file name.</param>
        bool UpdateAndReplaceKey(string fileName, string obsoleteFileNameSegment, string newFileNameSegment);

        /// <summary>
        /// Inform about new entities at given indexes
        /// </summary>
        IKey Add(Import.IEntry item);

        /// <summary>
        /// Inform about removed entities at given indexes
        /// </summary>
        IKey Remove(Import.IEntry item);

        /// <summary>
        /// Removes the a given entry from the file entries
        /// </summary>
        /// <param name="key">The key addressing the item to remove</param>
        IKey Remove(IKey key);

        /// <summary>
        /// Gets all Files which are defined by the given segments.
        /// </summary>
        IEnumerable<IFileAccessItem> GetFiles(params QualifiedName[] segments);

        /// <summary>
        /// Save backup file
        /// </summary>
        void Save();

        /// <summary>
        /// Gets the specified file from a GZip archive
        /// </summary>
        /// <returns>The specified file</returns>
        IFileAccessItem GetFile(string fileName);
    }
}

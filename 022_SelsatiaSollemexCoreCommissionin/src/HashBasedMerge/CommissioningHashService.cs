/*
 * Builds a hash table for a project archive: each entry's file-name key is mapped to a hash of its
 * XML document or binary stream. The result also carries the parsed association links and the
 * sorted child locations, wrapped in a success or failure result. The stream overload copies the
 * stream into memory, turns it into archive entries through an injected factory and then passes
 * them to the archive overload. Exceptions while hashing, parsing links or building child
 * locations become failure results with a message instead of propagating. Sha256Hasher adapts the
 * entity hasher to an interface that hashes XML documents only.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.AssociationsModels;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Logging;
using log4net;
using ImportEntry = Selsatia.Sollemex.Core.Contracts.Import.IEntry;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge
{
    /// <summary>
    /// Hashes only XML documents by forwarding to the entity hasher's document hash, so it produces
    /// the same value as CommissioningHashService does for entity entries.
    /// </summary>
    internal class Sha256Hasher : ISha256EntityHasher
    {
        private readonly IEntityHasher entityHasher;

        public Sha256Hasher(IEntityHasher entityHasher)
        {
            this.entityHasher = entityHasher;
        }

        public string CreateHash(XElement xml)
        {
            return entityHasher.GetDocumentHash(xml);
        }
    }

    internal class CommissioningHashService : ICommissioningHashService
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(CommissioningHashService));
        private readonly IEntityHasher entityHasher;
        /// <summary>
        /// Builds archive entries from an in-memory stream and a name; the stream overload always
        /// passes the fixed name "temporaryZip".
        /// </summary>
        private readonly Func<MemoryStream, string, IEntries> createZipEntries;
        private readonly IAssociationLinkParser associationLinkParser;
        /// <summary>
        /// Receives the archive's import entries and returns an object whose Create yields the
        /// sorted child locations stored in the result.
        /// </summary>
        private readonly Func<IEnumerable<ImportEntry>, ILocatableSortedChildrenFactory> locatableSortedChildrenFactory;

        public CommissioningHashService(IEntityHasher entityHasher, Func<MemoryStream, string, IEntries> createZipEntries, IAssociationLinkParser associationLinkParser, Func<IEnumerable<ImportEntry>, ILocatableSortedChildrenFactory> locatableSortedChildrenFactory)
        {
            this.entityHasher = entityHasher;
            this.createZipEntries = createZipEntries;
            this.associationLinkParser = associationLinkParser;
            this.locatableSortedChildrenFactory = locatableSortedChildrenFactory;
        }

        public IHashTableCreationResult CreateHashTable(IEntries projectArchive)
        {
            if (projectArchive == null)
                return HashTableCreationResult.CreateFailure("empty project zip");

            var result = TryGetHashes(entityHasher, projectArchive);
            return result;
        }

        public async Task<IHashTableCreationResult> CreateHashTable(Stream projectStream)
        {
            if (projectStream == null)
                return HashTableCreationResult.CreateFailure("Could not Create ZipFile from given Stream. Stream was null.");

            try
            {
                // The archive is built and fully hashed inside this using block, because the
                // synchronous CreateHashTable call finishes before the memory stream is disposed.
                using (MemoryStream memoryStream = await projectStream.CloneStreamAsync().ConfigureAwait(false))
                {
                    var archive = createZipEntries.Invoke(memoryStream, "temporaryZip");
                    return CreateHashTable(archive);
                }
            }
            catch (Exception e)
            {
                // Only errors from cloning the stream or creating the archive reach this handler,
                // because errors inside TryGetHashes are already returned as failure results.
                Log.Error("Failed to Create IZipFile from Stream \n " + e.Message);
                return HashTableCreationResult.CreateFailure("Could not Create ZipFile from given Stream. Check the Error in the Log.");
            }
        }

        /// <summary>
        /// An entry is checked as an entity first, so one flagged both ways is hashed as a
        /// document. A null return keeps entries that are neither out of the table.
        /// </summary>
        private static string CreateHash(IEntityHasher entityHasher, IEntry archiveEntry)
        {
            if (archiveEntry.IsEntity)
                return entityHasher.GetDocumentHash(archiveEntry.Document);
            if (archiveEntry.IsBinaryFile)
                return entityHasher.GetBinaryHash(archiveEntry.Stream);
            return null;
        }

        /// <summary>
        /// Runs in three steps: hash every entry, parse every association entry into a link, then
        /// build child locations from the import entries. A failure in any step discards the
        /// partial table.
        /// </summary>
        private HashTableCreationResult TryGetHashes(IEntityHasher hasher, IEntries projectArchive)
        {
            var hashSet = new HashTable();
            IEnumerable<IAssociationLink> associationLinks = Array.Empty<IAssociationLink>();
            ILocationChildren childrenLocations = null;
            try
            {
                foreach (IEntry entry in projectArchive.Entries)
                {
                    IKey key = KeyFactory.Create(entry.FileName);
                    string hash = CreateHash(hasher, entry);
                    // Entries without a hash are skipped, and on duplicate keys the first entry
                    // wins. For example, if two entries map to the same key, the second one's hash
                    // is dropped.
                    if (hash != null && !hashSet.ContainsKey(key))
                    {
                        hashSet.Add(key, hash);
                    }
                }

                // Parsing runs here at ToArray, inside the try, so parse errors are turned into
                // failure results.
                associationLinks = projectArchive.Entries
                    .Where(e => e.IsAssociation)
                    .Select(q => associationLinkParser.Parse(q.Document))
                    .ToArray();

                childrenLocations = locatableSortedChildrenFactory(projectArchive.ImportEntries).Create();
            }
            catch (Exception e)
            {
                return HashTableCreationResult.CreateFailure("Failed to compute hash set.\n" + e.Message);
            }

            // Reached only when all three steps finished, so a successful result always holds a
            // table, a link list (possibly empty) and the child locations.
            return HashTableCreationResult.CreateResult(hashSet, associationLinks.ToArray(), childrenLocations);
        }

        internal interface ILocatableSortedChildrenFactory
        {
            ILocationChildren Create();
        }
    }

    /// <summary>
    /// A success carries an empty message list, while a failure carries only messages and null
    /// table, links and children, so callers must check Success before reading the other
    /// properties.
    /// </summary>
    internal class HashTableCreationResult : IHashTableCreationResult
    {
        private HashTableCreationResult(bool success, IHashTable hashSet, IList<IAssociationLink> associationLinks, ILocationChildren sortedChildren, params string[] messages)
        {
            Success = success;
            Messages = messages;
            HashSet = hashSet;
            AssociationLinks = associationLinks;
            SortedChildren = sortedChildren;
        }

        public bool Success { get; }
        public IHashTable HashSet { get; }
        public IList<IAssociationLink> AssociationLinks { get; }
        public IEnumerable<string> Messages { get; }
        public ILocationChildren SortedChildren { get; }

        internal static HashTableCreationResult CreateResult(IHashTable table, IList<IAssociationLink> associationLinks, ILocationChildren orderedChildren)
        {
            return new HashTableCreationResult(true, table, associationLinks, orderedChildren);
        }

        internal static HashTableCreationResult CreateFailure(params string[] messages)
        {
            return new HashTableCreationResult(false, null, null, null, messages);
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.BaseSystem.Url;
using Selsatia.Service.Configuration.Xml.Atom;

namespace Selsatia.Service.Configuration.EntityContainer.Batch
{
    /// <summary>
    /// Class used for reading files that contain Atom based batch information.
    /// </summary>
    public class AtomBatchEntityContainerReader : IBatchEntityContainerReader
    {
        private readonly IAtomBatchFeed feed;
        private readonly IEntryFactory entryFactory;

        public AtomBatchEntityContainerReader(IAtomBatchFeed feed, IEntryFactory entryFactory)
        {
            this.feed = feed;
            this.entryFactory = entryFactory;

            // These values are copied from the feed once, when the reader is built.
            this.ChangeLogKey = feed.ChangeLogKey;
            this.ChangeLogParameter = feed.ChangeLogParameter;
        }

        /// <summary>
        /// Gets the change log key associated with this container specified in the batch stream.
        /// </summary>
        public string ChangeLogKey
        {
            get; private set;
        }

        /// <summary>
        /// Gets the change log key parameter associated with this container specified in the batch stream.
        /// </summary>
        public string ChangeLogParameter
        {
            get; private set;
        }

        /// <summary>
        /// Doesn't do anything :-)
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Gets the entries included in the batch stream.
        /// </summary>
        public IEnumerable<IEntry> GetEntries()
        {
            return this.ParseAtomEntries();
        }

        private IEnumerable<IEntry> ParseAtomEntries()
        {
            // Only entries of the batch entry type are read; any other feed entries are skipped.
            // The sequence is lazy, so each entry is parsed only as the caller enumerates it.
            foreach (var entry in this.feed.Entries.OfType<IAtomBatchEntry>())
            {
                // The entry URL is reduced to its trimmed base form, and that same relative URL is
                // passed to both the batch info and the created entry.
                var relativeUrl = RestUri.FromUri(entry.Url).TrimmedBaseUri();
                var batchInfo = new BatchInfo(relativeUrl, entry.Operation, entry.Undoable);

                // A delete is decided by the operation alone, so its category and content are
                // never read.
                if (batchInfo.Operation == BatchOperation.Delete)
                {
                    yield return this.entryFactory.CreateEntry(relativeUrl, batchInfo);
                }
                else
                {
                    // Association is tested before file. An entry whose category matches neither
                    // falls through to a document entry.
                    if (this.IsCategoryOfTypeAssociation(entry))
                    {
                        yield return this.entryFactory.CreateAssociationEntry(entry.Content.ToString(), relativeUrl, batchInfo);
                    }
                    else if (this.IsCategoryOfTypeFile(entry))
                    {
                        // File entries carry Base64 text, so the content is read as a string
                        // rather than taken as XML.
                        yield return this.entryFactory.CreateFileEntryFromBase64(entry.ReadContentAsString(), relativeUrl, batchInfo);
                    }
                    else
                    {
                        yield return this.entryFactory.CreateDocumentEntry(entry.Content.ToString(), relativeUrl, batchInfo);
                    }
                }                
            }
        }

        /// <summary>
        /// The comparison ignores case on both sides, so "File" and "FILE" both match.
        /// </summary>
        private bool IsCategoryOfTypeFile(IAtomBatchEntry entry)
        {
            return entry.Category.ToLowerInvariant() == Definitions.CategoryFile.ToLowerInvariant();
        }

        private bool IsCategoryOfTypeAssociation(IAtomBatchEntry entry)
        {
            return entry.Category.ToLowerInvariant() == Definitions.CategoryAssociation.ToLowerInvariant();
        }
    }
}

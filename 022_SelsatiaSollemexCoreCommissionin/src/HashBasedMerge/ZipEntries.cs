/*
 * Presents a zip archive held in a memory stream as keyed entries that can be read, hashed, added,
 * renamed and removed. The archive opens for update on first use. The first read of the entries
 * builds a dictionary that pairs each non-.gds file's entry with an import entry made from it,
 * keyed by the key factory. Add, Remove and UpdateAndReplaceKey change only that dictionary, while
 * GetFiles and GetFile scan the archive itself.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Import;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Universal.Types;
using System.Collections.Generic;
using Selsatia.Sollemex.Universal.Extensions;
using System.ComponentModel;
using log4net;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Infrastructure;
using IEntry = Selsatia.Sollemex.Core.Contracts.Commissioning.IEntry;
using IImportEntry = Selsatia.Sollemex.Core.Contracts.Import.IEntry;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge
{
    internal class ZipEntries : IEntries
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(ZipEntries));
        private static readonly TypeConverter Converter = TypeDescriptor.GetConverter(typeof(QualifiedName));
        private readonly IZipFile zipFile;
        private readonly Func<IFileAccessItem, IEntry> createEntry;
        private readonly IImportEntryFactory importEntryFactory;
        private readonly IKeyFactory keyFactory;
        private readonly Lazy<IZipFile> open;
        /// <summary>
        /// Built lazily by InitEntries. Item2 may be null, and ImportEntries filters those out.
        /// </summary>
        private readonly Lazy<IDictionary<IKey, Tuple<IEntry, IImportEntry>>> entries;
        private readonly MemoryStream stream;

        public ZipEntries(MemoryStream stream, string temporaryZipName, IZipFile zipFile, Func<IFileAccessItem, IEntry> createEntry, IImportEntryFactory importEntryFactory, IKeyFactory keyFactory)
        {
            this.createEntry = createEntry;
            this.importEntryFactory = importEntryFactory;
            this.keyFactory = keyFactory;

            FileName = temporaryZipName;

            // Nothing opens here; the archive opens on the first access to open.Value, which
            // building the entries also triggers.
            open = new Lazy<IZipFile>(() => zipFile.Open(stream, ZipArchiveMode.Update, false));
            entries = new Lazy<IDictionary<IKey, Tuple<IEntry, IImportEntry>>>(InitEntries);
        }

        public string FileName { get; }

        internal static bool IsRequestedFile(string[] filePathSegments, string[] requestedPath)
        {
            // A matching file has two path segments per requested name; two names, for example,
            // need four segments, such as A/x/B/y.
            return filePathSegments.Length == requestedPath.Length * 2;
        }

        internal static bool ContainsRequestedPath(string[] filePathSegments, string[] requestedPath)
        {
            // Compares the requested names only with the even-indexed segments 0, 2, 4 and so on.
            // For A/x/B/y with names A and B, it checks A against A and B against B. With no
            // names, it returns true.
            for (int filePathSegmentsIndex = 0, requestedPathIndex = 0; requestedPathIndex < requestedPath.Length && filePathSegmentsIndex < filePathSegments.Length; filePathSegmentsIndex += 2, requestedPathIndex++)
            {
                if (requestedPath[requestedPathIndex] != filePathSegments[filePathSegmentsIndex])
                    return false;
            }

            return true;
        }

        public IEnumerable<IEntry> Entries
        {
            get { return entries.Value.Values.Select(tuple => tuple.Item1); }
        }

        public IEnumerable<IImportEntry> ImportEntries
        {
            get { return entries.Value.Values.Select(tuple => tuple.Item2).Where(item => item != null); }
        }

        public IEntry this[IKey path]
        {
            get { return entries.Value[path].Item1; }
        }

        public IImportEntry GetBy(IKey key)
        {
            return entries.Value.ContainsKey(key) ? entries.Value[key].Item2 : null;
        }

        public void Save()
        {
            // Disposing is skipped when the archive was never opened, so Save never opens an
            // archive just to close it.
            if (open?.IsValueCreated ?? false)
                open.Value.Dispose();
        }

        public bool UpdateAndReplaceKey(string fileName, string obsoleteFileNameSegment, string newFileNameSegment)
        {
            // An unchanged segment returns false at once, with no lookup and no warning.
            if (obsoleteFileNameSegment != newFileNameSegment)
            {
                var oldKey = keyFactory.Create(fileName);

                if (entries.Value.ContainsKey(oldKey))
                {
                    var oldEntryTuple = entries.Value[oldKey];

                    var removed = entries.Value.Remove(oldKey);

                    if (!removed)
                    {
                        Log.Warn($"Failed to remove entry {oldKey} from dictionary");
                    }

                    // Replace changes every occurrence: "a/old/b_old.xml" with old replaced by new
                    // gives "a/new/b_new.xml".
                    var newFileName = fileName.Replace(obsoleteFileNameSegment, newFileNameSegment);
                    oldEntryTuple.Item2.SetFileName(newFileName);
                    // Add builds a fresh Entry and key from the new name, and Dictionary.Add
                    // throws if that key is already present.
                    Add(oldEntryTuple.Item2);
                    return true;
                }

                Log.Warn($"Failed to update entry {oldKey} because it was not found in the dictionary");
            }
            return false;
        }

        public IKey Add(IImportEntry item)
        {
            var key = keyFactory.Create(item.FileName);
            entries.Value.Add(key, new Tuple<IEntry, IImportEntry>(new Entry(item, keyFactory), item));
            return key;
        }

        public IKey Remove(IImportEntry item)
        {
            var key = keyFactory.Create(item.FileName);
            return Remove(key);
        }

        public IKey Remove(IKey key)
        {
            // An association key removes every association entry with the same Id, not just this
            // key. Any other key removes one entry, and a missing key is ignored.
            if (key.FileType == "assoc")
            {
                RemoveAssociations(key.Id);
            }
            else
            {
                entries.Value.Remove(key);
            }

            return key;
        }

        public IEnumerable<IFileAccessItem> GetFiles(params QualifiedName[] qualifiedNames)
        {
            var segments = qualifiedNames.Select(qn => (string)Converter.ConvertToString(qn)).ToArray();
            // Enumeration is deferred: the archive is opened and scanned only when the caller
            // iterates, and again on every new iteration.
            foreach (var item in open.Value.GetEntries())
            {
                var pathSegments = item.FileName.Split('/');
                if (IsRequestedFile(pathSegments, segments) && ContainsRequestedPath(pathSegments, segments))
                    yield return item;
            }
        }

        public IFileAccessItem GetFile(string fileName)
        {
            // Exact, case-sensitive match on the full name; returns null when no archive entry
            // matches.
            return open.Value.GetEntries().FirstOrDefault(item => fileName.Equals(item?.FileName));
        }

        private IDictionary<IKey, Tuple<IEntry, IImportEntry>> InitEntries()
        {
            // Leaves out .gds files and keeps one item per file name. ToDictionary still throws if
            // two different names produce equal keys.
            return open.Value.GetEntries(filename => !filename.EndsWith(".gds"))
                .DistinctBy(entry => entry.FileName)
                .Select(CreateEntryTuple)
                .ToDictionary(entry => entry.Item1.Key);
        }

        private void RemoveAssociations(string associationId)
        {
            // ToArray collects the keys before any removal, since removing from the dictionary
            // while its values are being enumerated throws InvalidOperationException.
            Entries.Where(entry => entry.IsAssociation).Where(entry => entry.Key.Id == associationId).Select(entry => entry.Key).ToArray().ForEach(@remove => entries.Value.Remove(@remove));
        }

        private Tuple<IEntry, IImportEntry> CreateEntryTuple(IFileAccessItem arg)
        {
            var entry = createEntry?.Invoke(arg);
            var importEntry = importEntryFactory?.Create(entry);
            return new Tuple<IEntry, IImportEntry>(entry, importEntry);
        }

        /// <summary>
        /// Wraps one file, either read from the archive or built from an import entry. The key, and
        /// with it the file type, is created lazily from the file name. Only xml and assoc files
        /// get a parsed Document and an entity type taken from its root name; every other file
        /// keeps Document null and EntityType Unknown.
        /// </summary>
        internal class Entry : IEntry
        {
            private readonly IFileAccessItem fileAccessItem;
            private readonly Lazy<IKey> key;
            private readonly string fileName;
            private readonly Lazy<EntityType> entityType = new Lazy<EntityType>(() => EntityType.Unknown);
            private readonly TypeConverter typeConverter = TypeDescriptor.GetConverter(typeof(EntityType));
            private readonly TypeConverter qualifiedNameConverter = TypeDescriptor.GetConverter(typeof(QualifiedName));

            public Entry(IFileAccessItem fileAccessItem, IKeyFactory keyFactory)
            {
                this.fileAccessItem = fileAccessItem;
                fileName = fileAccessItem.FileName;
                // XElement.Load below reads this stream to its end, which is why GetHash and Save
                // reset the position.
                Stream = this.fileAccessItem.Open();

                key = new Lazy<IKey>(() => keyFactory?.Create(FileName));

                if (IsEntity || IsAssociation)
                {
                    Document = XElement.Load(Stream);
                    entityType = new Lazy<EntityType>(GetEntityType);
                }
            }

            public Entry(IImportEntry item, IKeyFactory keyFactory)
            {
                fileName = item.FileName;
                // The content goes into a new memory stream, so the entry has its own seekable
                // copy that GetHash and Save can rewind.
                var stream = new MemoryStream();
                item.CopyContentTo(stream);
                Stream = stream;

                key = new Lazy<IKey>(() => keyFactory.Create(FileName));

                if (IsEntity || IsAssociation)
                {
                    Document = item.GetDocument();
                    entityType = new Lazy<EntityType>(GetEntityType);
                }
            }

            public string FileName
            {
                get { return fileName; }
            }

            public XElement Document { get; set; }
            public Stream Stream { get; }

            public IKey Key
            {
                get { return key.Value; }
            }

            public EntityType EntityType
            {
                get { return entityType.Value; }
            }

            public bool IsEntity
            {
                get { return key.Value.FileType == "xml"; }
            }

            public bool IsBinaryFile
            {
                get { return key.Value.FileType == "bin"; }
            }

            public bool IsAssociation
            {
                get { return key.Value.FileType == "assoc"; }
            }

            public IIdObject IdObject
            {
                get { return key.Value.IdObject; }
            }

            public string QualifiedName
            {
                get { return key.Value.QualifiedName; }
            }

            public QualifiedName GetQualifiedName
            {
                get { return (QualifiedName)qualifiedNameConverter.ConvertFromString(QualifiedName); }
            }

            /// <summary>
            /// The hash is taken over the whole stream, starting from its beginning.
            /// </summary>
            public byte[] GetHash()
            {
                using (var sha256 = SHA256.Create())
                {
                    // Rewinding matters because loading the document or an earlier hash leaves the
                    // position at the end. The result is 32 bytes, and the position ends at the
                    // end again.
                    Stream.Position = 0;
                    return sha256.ComputeHash(Stream);
                }
            }

            public void Update(XElement xml)
            {
                // ReplaceAll also drops the root's attributes and takes only xml's child nodes, so
                // the root name stays but its attributes are lost. Document is non-null only for
                // xml and assoc files.
                Document.ReplaceAll(xml.Nodes());
            }

            public void SetElementValue(string name, object value)
            {
                // A null value removes the element.
                Document.SetElementValue(XmlNamespace.Configuration + name, value);
            }

            public string GetElementValue(string name)
            {
                return Document.Element(XmlNamespace.Configuration + name)?.Value;
            }

            public void Save()
            {
                Stream.Position = 0;
                // Truncating first keeps bytes of a longer earlier content from trailing the new
                // document.
                Stream.SetLength(0);
                Document.Save(Stream);
            }

            private EntityType GetEntityType()
            {
                // A null result from the converter falls back to Unknown.
                var entityTypeNullable = (EntityType?)typeConverter.ConvertFromString(Document.Name.LocalName);
                return entityTypeNullable ?? EntityType.Unknown;
            }
        }
    }
}

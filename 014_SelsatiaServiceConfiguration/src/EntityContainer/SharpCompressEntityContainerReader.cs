/*
 * Reads a zip archive back into entries lazily. GetEntries is an iterator, so nothing is read
 * until enumeration starts, and the archive reader stays open until enumeration ends. Each entry's
 * key selects what it becomes by extension: a text document, a parsed association, or a stream for
 * binary files; keys matching none are skipped. With buffering on, the archive is read from an
 * in-memory copy of the input.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Selsatia.BaseSystem.ExtensionMethods;
using Selsatia.BaseSystem.Url;
using SharpCompress.Readers;

namespace Selsatia.Service.Configuration.EntityContainer
{
    public class SharpCompressEntityContainerReader : IEntityContainerReader
    {
        private readonly bool bufferStream;
        private readonly IEntryFactory entryFactory;
        private readonly Stream stream;
        /// <summary>
        /// Filled the first time CopyMemoryStreamIfBufferingTrue is read with buffering on, then
        /// kept in this field.
        /// </summary>
        private Stream bufferedStream;

        public SharpCompressEntityContainerReader(Stream stream, IEntryFactory entryFactory, bool bufferStream = true)
        {
            this.stream = stream;
            this.bufferStream = bufferStream;
            this.entryFactory = entryFactory;
        }

        /// <summary>
        /// Returns either the buffered copy or the raw stream; with buffering, the copy is made
        /// only once, on the first read of this property.
        /// </summary>
        private Stream CopyMemoryStreamIfBufferingTrue
        {
            get
            {
                Stream streamToRead;
                if (bufferStream)
                {
                    if (bufferedStream == null)
                    {
                        bufferedStream = CopyMemoryStreamFromInputStream(stream);
                    }
                    streamToRead = bufferedStream;
                }
                else
                {
                    streamToRead = stream;
                }
                return streamToRead;
            }
        }

        /// <summary>
        /// The stream which is currently read in may or may not support seek, DevicePortal does not support Seek.
        /// So copy the zip stream into a memory stream which supports Seek.
        /// </summary>
        public IEnumerable<IEntry> GetEntries()
        {
            // The xml key is matched with EndsWith; the other keys are matched with Contains.
            using (var reader = ReaderFactory.Open(CopyMemoryStreamIfBufferingTrue))
            {
                while (reader.MoveToNextEntry())
                {
                    // The order of the tests decides keys with several extensions: "a.bin.xml"
                    // becomes a document with url "a.bin", and "a.assoc.bin" becomes an
                    // association with url "a.bin".
                    if (reader.Entry.Key.EndsWith("." + EntityContainerConsts.XmlFilenameExtension, StringComparison.Ordinal))
                    {
                        yield return entryFactory.CreateDocumentEntry(GetContentFromReaderEntry(reader), ExtractUri(reader, EntityContainerConsts.XmlFilenameExtension));
                    }
                    else if (reader.Entry.Key.Contains("." + EntityContainerConsts.AssociationFilenameExtension))
                    {

                        yield return entryFactory.CreateAssociationEntry(GetContentFromReaderEntry(reader), ExtractUri(reader, EntityContainerConsts.AssociationFilenameExtension));
                    }
                    else if (reader.Entry.Key.Contains("." + EntityContainerConsts.FileFilenameExtension))
                    {
                        // The entry is copied into memory and the copy is yielded, but both
                        // streams are disposed once enumeration moves past this entry, so a
                        // consumer must read Content before asking for the next one.
                        using (var entryStream = reader.OpenEntryStream())
                        {
                            using (var copyStream = new MemoryStream())
                            {
                                entryStream.CopyTo(copyStream);
                                copyStream.Position = 0; //Must reset position
                                yield return ReadFileEntry(entryStream, copyStream, ExtractUri(reader, EntityContainerConsts.FileFilenameExtension));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Replace removes every occurrence of the dot and extension, not just a trailing one; key
        /// "docs/a.xml" gives "docs/a".
        /// </summary>
        private static RestUri ExtractUri(IReader reader, string replacement)
        {
            return new RestUri(reader.Entry.Key.Replace("." + replacement, string.Empty), UriKind.RelativeOrAbsolute);
        }

        /// <summary>
        /// Copies in 65536-byte chunks and rewinds the copy so reading starts at its first byte.
        /// </summary>
        private static Stream CopyMemoryStreamFromInputStream(Stream copyFrom)
        {
            var memoryStream = new MemoryStream();
            StreamExtensions.CopyTo(copyFrom, memoryStream, 65536);
            memoryStream.Position = 0;
            return memoryStream;
        }

        /// <summary>
        /// Only the factory call is guarded; after the skip, the exception is rethrown, which ends
        /// the enumeration.
        /// </summary>
        private IEntry ReadFileEntry(SharpCompress.Common.EntryStream entryStream, Stream input, RestUri url)
        {
            try
            {
                return entryFactory.CreateFileEntry(input, url);
            }
            catch (System.Exception)
            {
                //if this entry was invalid, then we need to skip the current stream portion, 
                //if this is not done we will never be able to read the next entry.
                entryStream.SkipEntry();
                throw;
            }
        }

        /// <summary>
        /// Reads the entry as UTF-8 unless a byte-order mark names another encoding; an empty entry
        /// yields an empty string.
        /// </summary>
        private string GetContentFromReaderEntry(IReader reader)
        {
            var content = string.Empty;
            using (var entryStream = reader.OpenEntryStream())
            {
                using (var streamReader = new StreamReader(entryStream, Encoding.UTF8, true))
                {
                    content = streamReader.ReadToEnd();
                }
            }
            return content;
        }
    }
}

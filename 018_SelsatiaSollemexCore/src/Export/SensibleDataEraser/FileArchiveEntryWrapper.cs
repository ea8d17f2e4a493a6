/*
 * Wraps a non-XML zip entry whose bytes are replaced wholesale. SetContent stores the new bytes,
 * and Save writes them into a fresh entry at the same path, then deletes the original. Save needs
 * SetContent called first, and Open returns null for this kind of entry.
 */
using System.IO.Compression;
using System.Xml.Linq;
using Selsatia.Sollemex.Core.Export.SensibleDataEraser.Interfaces;

namespace Selsatia.Sollemex.Core.Export.SensibleDataEraser
{
    internal class FileArchiveEntryWrapper : IFileArchiveEntry
    {

        private readonly ZipArchiveEntry entry;

        private byte[] content;

        public FileArchiveEntryWrapper(ZipArchiveEntry entry) {
            this.entry = entry;
        }

        public string FullName {
            get { return entry.FullName; }
        }

        public XElement Open() {
            return null;
        }

        public void Save() {

            using (var fileArchiveEntry = entry.Archive.CreateEntry(entry.FullName).Open()) {
                fileArchiveEntry.Write(this.content, 0, this.content.Length);
            }
            entry.Delete();
        }

        public void SetContent(byte[] value) {
            this.content = value;
        }
    }
}

/*
 * Wraps an XML zip entry so several erasers can edit one parsed tree. Open parses the entry on the
 * first call and then returns the cached element. Save writes that element into a new entry at the
 * same path and deletes the original.
 */
using System.IO.Compression;
using System.Xml.Linq;
using Selsatia.Sollemex.Core.Export.SensibleDataEraser.Interfaces;

namespace Selsatia.Sollemex.Core.Export.SensibleDataEraser
{
    internal class XmlArchiveEntryWrapper : IXmlArchiveEntry
    {

        private readonly ZipArchiveEntry  entry;
        private          XElement         xml;

        public XmlArchiveEntryWrapper(ZipArchiveEntry entry) {

            this.entry = entry;
        }

        public string FullName {
            get { return entry.FullName; }
        }

        public XElement Open() {

            if (this.xml == null) {
                using (var xmlStream = entry.Open()) {
                    this.xml = XElement.Load(xmlStream);
                }
            }
            return this.xml;
        }

        public void Save() {
            using (var xmlStream = entry.Archive.CreateEntry(entry.FullName).Open()) {
                xml?.Save(xmlStream);
            }
            entry.Delete();
        }
    }
}

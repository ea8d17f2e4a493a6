/*
 * Adapts a ZipArchiveEntry to IZipArchiveEntry. Open loads the entry as XML once and caches it.
 * Save replaces the entry with a new one of the same name that holds the cached XML.
 */
using System.IO;
using System.IO.Compression;
using System.Xml.Linq;

namespace Selsatia.Sollemex.Core.Export.SensibleDataEraser.Interfaces
{
	internal class ZipArchiveEntryWrapper : IZipArchiveEntry
	{
		private readonly ZipArchiveEntry entry;

		private XElement xml;

		public ZipArchiveEntryWrapper(ZipArchiveEntry entry)
		{
			this.entry = entry;
		}

		public string FullName => entry.FullName;

		public XElement Open()
		{
			// Later calls return the same cached element, so edits to it carry over to Save.
			if (xml == default(XElement))
			{
				using (Stream stream = entry.Open())
				{
					xml = XElement.Load(stream);
				}
			}

			return xml;
		}

		public void Save()
		{
			// CreateEntry and Delete need an archive opened in Update mode. If Open was never
			// called, the new entry stays empty and the old one is still deleted.
			using (Stream entryStream = entry.Archive.CreateEntry(entry.FullName).Open())
			{
				xml?.Save(entryStream);
			}

			entry.Delete();
		}
	}
}

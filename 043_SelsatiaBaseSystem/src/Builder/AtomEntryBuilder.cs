/*
 * Fluent builder that sets an entry element, either directly or by loading it from a UTF-8 stream,
 * and wraps it in an Atom10Entry.
 */
using System.IO;
using System.Text;
using System.Xml.Linq;
using Selsatia.BaseSystem.Atom;

namespace Selsatia.BaseSystem.Builder
{
	public class AtomEntryBuilder
	{
		private XElement entryDocument;

		public Atom10Entry Build()
		{
			return new Atom10Entry(entryDocument);
		}

		public AtomEntryBuilder WithDocument(XElement element)
		{
			entryDocument = element;
			return this;
		}

		public AtomEntryBuilder WithDocument(Stream element)
		{
			// Disposing the reader also closes the stream that was passed in.
			using (var content = new StreamReader(element, Encoding.UTF8))
				entryDocument = XElement.Load(content);
			return this;
		}
	}
}

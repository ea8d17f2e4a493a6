/*
 * Turns commissioning entries into import entries. Create picks the XML entity, association or
 * binary form from the entry's flags and delegates to the matching Create method. Each created
 * entry receives the same lazily resolved key factory.
 */
namespace Selsatia.Sollemex.Core.Import
{
	using System;
	using System.IO;
	using System.Xml.Linq;


	using Contracts;
	using Contracts.Commissioning;
	using Contracts.Import;
	using Contracts.User.Service;

	using ProjectScope;

	using Universal.Types;

	internal class ImportEntryFactory : IImportEntryFactory
	{
		/// <summary>
		/// The key factory is not resolved here; every entry gets this same Lazy instance.
		/// </summary>
		private readonly Lazy<IKeyFactory> keyFactory;
		public ImportEntryFactory(Lazy<IKeyFactory> keyFactory)
		{
			this.keyFactory = keyFactory;
		}

		public Contracts.Import.IEntry Create(Contracts.Commissioning.IEntry entry)
		{
			// The flags are tested in this order and the first true one wins; an entry flagged as
			// none of the three ends in NotSupportedException.
			if (entry.IsEntity)
			{
				return this.CreateXmlEntry(entry.FileName, entry.Document, entry.QualifiedName);
			}

			if (entry.IsAssociation)
			{
				// The collection comes from the document's uaid attribute; if the document or the
				// attribute is missing, null is passed on.
				return this.CreateAssocEntry(entry.FileName, entry.Document?.Attribute("uaid")?.Value, entry.Document);
			}

			if (entry.IsBinaryFile)
			{
				return this.CreateBinEntry(entry.FileName, entry.Stream, entry.QualifiedName);
			}

			throw new NotSupportedException("unknown file extension occurred " + entry.FileName);
		}

		public IXmlEntry CreateXmlEntry(string fileName, XElement xmlContent, string qualifiedName)
		{
			return new XmlEntry(fileName, xmlContent, qualifiedName, this.keyFactory);
		}

		public IAssocEntry CreateAssocEntry(string uri, QualifiedName collection, XElement xmlContent)
		{
			return new AssocEntry(uri, collection, xmlContent, this.keyFactory);
		}

		public IAssocEntry CreateAssocEntry(string uri, string collection, XElement xmlContent)
		{
			return new AssocEntry(uri, collection, xmlContent, this.keyFactory);
		}

		public IAssocEntry CreateAssocEntry(string uri, QualifiedName collection)
		{
			return new AssocEntry(uri, collection, this.keyFactory);
		}

		public IBinEntry CreateBinEntry(string fileName, Stream content, string collection)
		{
			return new BinEntry(fileName, content, collection, this.keyFactory);
		}
	}
}

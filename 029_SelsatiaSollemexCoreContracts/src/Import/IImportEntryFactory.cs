/*
 * Creates the import entry kinds: plain, XML, association and binary entries, from a file name or
 * uri, a collection and content.
 */
namespace Selsatia.Sollemex.Core.Contracts.Import
{
    using System.IO;
    using System.Xml.Linq;
    using Selsatia.Sollemex.Universal.Types;

    public interface IImportEntryFactory
    {
        /// <summary>
        /// Takes the Commissioning IEntry, a different type from this namespace's IEntry, and
        /// returns an import IEntry.
        /// </summary>
        IEntry Create(Commissioning.IEntry entry);

        IXmlEntry CreateXmlEntry(string fileName, XElement xmlContent, string qualifiedName);

        /// <summary>
        /// Three association overloads: the collection is given as a QualifiedName or a string, and
        /// the last one takes no XML content.
        /// </summary>
        IAssocEntry CreateAssocEntry(string uri, QualifiedName collection, XElement xmlContent);

        IAssocEntry CreateAssocEntry(string uri, string collection, XElement xmlContent);

        IAssocEntry CreateAssocEntry(string uri, QualifiedName collection);

        /// <summary>
        /// The content arrives as a Stream, matching IBinEntry.Stream.
        /// </summary>
        IBinEntry CreateBinEntry(string fileName, Stream content, string collection);
    }
}

/*
 * Base contract for an import entry: file name, key and collection name, id lookups for itself and
 * its parent, collection matching by QualifiedName or string, and access to its content as a
 * stream copy or an XML document.
 */
namespace Selsatia.Sollemex.Core.Contracts.Import
{
    using System.IO;
    using System.Xml.Linq;
    using Selsatia.Sollemex.Core.Contracts.Commissioning;
    using Selsatia.Sollemex.Universal.Types;

    public interface IEntry
    {
        string FileName { get; }

        IKey Key { get; }

        string Collection { get; }

        string GetEntityId();

        string GetParentId();

        string GetParentUri();

        /// <summary>
        /// Overload of GetParentId that takes a QualifiedName.
        /// </summary>
        string GetParentId(QualifiedName value);

        bool CollectionMatches(QualifiedName value);

        bool CollectionMatches(string collectionName);

        void CopyContentTo(Stream dest);

        /// <summary>
        /// FileName has no setter, so this method is the way to change it.
        /// </summary>
        void SetFileName(string value);

        XElement GetDocument();
    }
}

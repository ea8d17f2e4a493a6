/*
 * Declares hashing of an XML document, with optional paths to ignore, and hashing of a binary
 * stream.
 */
using System.IO;
using System.Xml.Linq;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge
{
    public interface IEntityHasher
    {
        string GetDocumentHash(XElement sourceDocument, params string[] pathsToIgnore);

        string GetBinaryHash(Stream binaryEntry);
    }
}

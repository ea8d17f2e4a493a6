/*
 * Declares hashing of an XML element into a string.
 */
using System.Xml.Linq;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge
{
    public interface ISha256EntityHasher
    {
        string CreateHash(XElement xml);
    }
}

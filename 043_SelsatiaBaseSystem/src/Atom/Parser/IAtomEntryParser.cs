/*
 * Contract for turning an entry element into an IAtomEntry.
 */
using System.Xml.Linq;

namespace Selsatia.BaseSystem.Atom.Parser
{
    public interface IAtomEntryParser
    {
        IAtomEntry Parse(XElement entry);
    }
}

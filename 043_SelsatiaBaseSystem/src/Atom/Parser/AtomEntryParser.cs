/*
 * Turns an entry element into an Atom10Entry without further parsing.
 */
using System.Xml.Linq;

namespace Selsatia.BaseSystem.Atom.Parser
{
    public class AtomEntryParser : IAtomEntryParser
    {
        public IAtomEntry Parse(XElement entry)
        {
            return new Atom10Entry(entry);  
        }
    }
}

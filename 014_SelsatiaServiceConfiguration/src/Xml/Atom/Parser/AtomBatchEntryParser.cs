using System.Xml.Linq;
using Selsatia.BaseSystem.Atom;
using Selsatia.BaseSystem.Atom.Parser;

namespace Selsatia.Service.Configuration.Xml.Atom.Parser
{
    /// <summary>
    /// Reads each entry of a batch feed as a batch entry.
    /// </summary>
    public class AtomBatchEntryParser : IAtomEntryParser
    {
        public IAtomEntry Parse(XElement entry)
        {
            return new AtomBatchEntry(entry);
        }
    }
}

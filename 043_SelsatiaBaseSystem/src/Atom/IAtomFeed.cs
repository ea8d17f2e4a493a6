/*
 * Contract for an Atom feed: its root element and its entries.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace Selsatia.BaseSystem.Atom
{
    public interface IAtomFeed
    {
        XElement Document { get; set; }
        IEnumerable<IAtomEntry> Entries { get; }
    }
}

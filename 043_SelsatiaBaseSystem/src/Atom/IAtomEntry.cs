/*
 * Contract for an Atom entry exposing its element, content and category.
 */
using System.Xml.Linq;

namespace Selsatia.BaseSystem.Atom
{
    public interface IAtomEntry
    {
        XElement Document { get; set; }
        XElement Content { get; }
        string Category { get; }
        string ReadContentAsString();
    }
}

/*
 * Contract for extracting content text, the content child element and the category from an entry
 * element.
 */
using System.Xml.Linq;

namespace Selsatia.BaseSystem.Atom.Parser
{
    public interface IAtomEntryHelper
    {
        string GetContent(XElement entryDocument);
        string GetCategory(XElement entryDocument);
        XElement GetContentsElement(XElement document);
    }
}

/*
 * Builds a document from an XML element or from a string; CanParse checks an element beforehand.
 */
using System.Xml.Linq;

namespace Selsatia.Service.Configuration.Xml.Parser
{
    public interface IDocumentParser
    {
        IDocument Parse(XElement root);

        IDocument Parse(string content);

        bool CanParse(XElement root);
    }
}

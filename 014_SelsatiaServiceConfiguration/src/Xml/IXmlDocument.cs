/*
 * Describes a document that exposes its root XML element.
 */
using System.Xml.Linq;

namespace Selsatia.Service.Configuration.Xml
{
    public interface IXmlDocument : IDocument
    {
        XElement Root { get; }
    }
}

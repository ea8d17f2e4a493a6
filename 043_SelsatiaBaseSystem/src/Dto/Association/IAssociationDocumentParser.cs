/*
 * Contract for reading links from an XmlReader, a stream or an XML string, and for serializing one
 * link or a sequence of links to an XElement.
 */
using System.Collections.Generic;
using System.IO;
using Selsatia.BaseSystem.Data.Association;
using System.Xml;
using System.Xml.Linq;

namespace Selsatia.BaseSystem.Dto.Association
{
    public interface IAssociationDocumentParser
    {
        IEnumerable<ILink> Parse(XmlReader reader);
        ILink ParseAssociation(XmlReader reader);
        ILink ParseAssociation(string associationXml);
        XElement Serialize(IEnumerable<ILink> links);
        XElement Serialize(ILink link);
        IEnumerable<ILink> Parse(Stream input);
    }
}

/*
 * Converts between association XML and ILink objects. The XML has an Associations root holding
 * Association elements in the configuration namespace, and each Association has up to two End
 * children. Parsing wraps the input in an XmlReader, finds each Association element, reads its
 * attributes, then reads its End children and resolves them through the link end factory.
 * Serializing builds one Association element per link plus End elements for its ends. While
 * parsing, one reader is shared by every step, so each association read advances it and the next
 * search resumes after it.
 */
using Selsatia.BaseSystem.Dto.Association;
using Selsatia.BaseSystem.Url;
using Selsatia.Service.Configuration.Data.Key;
using Selsatia.Service.Configuration.Xml;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace Selsatia.Service.Configuration.Dto.Association
{
    /// <summary>
    /// Class used for serializing and de-serializing association documents.
    /// </summary>
    public class AssociationDocumentParser : IAssociationDocumentParser
    {
        /// <summary>
        /// Used only while parsing, to turn each End element's href and sortindex into a LinkEnd.
        /// </summary>
        private readonly ILinkEndFactory linkEndFactory;
        /// <summary>
        /// Used only while serializing, to convert a link's Uid into the form written to the uid
        /// attribute.
        /// </summary>
        private readonly IEntityKeyFactory entityKeyFactory;

        public AssociationDocumentParser(ILinkEndFactory linkEndFactory, IEntityKeyFactory entityKeyFactory)
        {
            this.linkEndFactory = linkEndFactory;
            this.entityKeyFactory = entityKeyFactory;
        }

        /// <summary>
        /// Parses an association document in stream format and returns a colleciton of links in the document.
        /// </summary>
        /// <param name="input">Stream to parse. </param>
        /// <returns>Collection of association links.</returns>
        public IEnumerable<ILink> Parse(Stream input)
        {
            // Disposing the StreamReader also closes the input stream. This is harmless because
            // the inner Parse builds its whole list before returning.
            using (var reader = new StreamReader(input, Encoding.UTF8))
            {
                return this.Parse(XmlReader.Create(reader));
            }
        }

        /// <summary>
        /// Parses an association document in XmlReader format and returns a colleciton of links in the document.
        /// </summary>
        /// <param name="reader">XmlReader object that contains the XML to parse.</param>
        public IEnumerable<ILink> Parse(XmlReader reader)
        {
            var associations = new List<ILink>();
            // Each pass leaves the reader inside the association just parsed, so ReadToFollowing
            // continues from there to the next Association in document order.
            while (AssociationDocumentParser.ReadToNextAssociationElement(reader))
            {
                associations.Add(this.ParseAssociation(reader));
            }

            // A document with no Association element is an error rather than an empty result,
            // unlike Serialize, which accepts an empty collection.
            if (associations.Count > 0)
            {
                return associations;
            }
            else
            {
                throw new AssociationDocumentParserException("Parsing of links document failed. No list elements found.");
            }
        }

        /// <summary>
        /// Converts a string representation of an association to an XmlReader and calls and returns ParseAssociation method.
        /// </summary>
        /// <param name="associationXml">A string containing the XML for a single association.</param>
        /// <returns>Parsed association link.</returns>
        public ILink ParseAssociation(string associationXml)
        {
            // The string is loaded into an XDocument first and a reader is created over its root.
            // Malformed XML therefore fails here with an XmlException, not with
            // AssociationDocumentParserException.
            using (var reader = XDocument.Load(this.GenerateStreamFromString(associationXml)).Root.CreateReader())
            {
                if (!AssociationDocumentParser.ReadToNextAssociationElement(reader))
                {
                    throw new AssociationDocumentParserException("Parsing of links document failed. No list elements found.");
                }

                return this.ParseAssociation(reader);
            }
        }

        /// <summary>
        /// Serializes a colleciton of association links to XElement format.
        /// </summary>
        public XElement Serialize(IEnumerable<ILink> links)
        {
            if (links == null)
            {
                throw new ArgumentNullException("links");
            }

            // The sequence is enumerated once here, so a lazy source is evaluated only one time.
            var linkList = links.ToList();
            var linksElement = new XElement(Definitions.ConfigurationXmlNamespace + "Associations");
            if (linkList.Count == 0)
            {
                return linksElement;
            }

            foreach (ILink link in linkList)
            {
                linksElement.Add(this.Serialize(link));
            }

            return linksElement;
        }

        /// <summary>
        /// Serializes single association link to XElement format.
        /// </summary>
        /// <param name="link">Association link to convert.</param>
        /// <returns>XElement representation of the link.</returns>
        public XElement Serialize(ILink link)
        {
            var linkElement = new XElement(
                Definitions.ConfigurationXmlNamespace + "Association",
                new XAttribute("uaid", link.AssociationUid),
                new XAttribute("uid", this.entityKeyFactory.CreateDtoId(link.Uid)),
                new XAttribute("selfurl", link.SelfUrl.ToString()),
                new XAttribute("removable", link.Removable.ToString(CultureInfo.InvariantCulture).ToLowerInvariant()));

            // Only the first two ends are written, and any further ends are dropped. A link with
            // no ends gets an Association element with attributes only.
            if (link.Ends != null)
            {
                var ends = link.Ends.ToList();
                if (ends.Any())
                {
                    linkElement.Add(AssociationDocumentParser.CreateEndElement(link.Ends.ElementAt(0)));
                }

                if (ends.Count > 1)
                {
                    linkElement.Add(AssociationDocumentParser.CreateEndElement(link.Ends.ElementAt(1)));
                }
            }

            return linkElement;
        }

        private static bool ReadToNextAssociationElement(XmlReader internalReader)
        {
            // Matches both the local name and the namespace URI. An Association element in any
            // other namespace, or in no namespace, is skipped.
            return internalReader.ReadToFollowing("Association", Definitions.ConfigurationXmlNamespace.NamespaceName);
        }

        /// <summary>
        /// href and sortindex are always written. cat and uid are added only when they are not
        /// null, so a missing attribute means null.
        /// </summary>
        private static XElement CreateEndElement(LinkEnd linkEnd)
        {
            var end =
                new XElement(
                    Definitions.ConfigurationXmlNamespace + "End",
                    new XAttribute("href", linkEnd.Href.ToString()));

            if (linkEnd.Category != null)
            {
                end.SetAttributeValue("cat", linkEnd.Category);
            }

            if (linkEnd.Uid != null)
            {
                end.SetAttributeValue("uid", linkEnd.Uid);
            }

            end.SetAttributeValue("sortindex", linkEnd.SortIndex);
            return end;
        }

        public ILink ParseAssociation(XmlReader reader)
        {
            // Each MoveToAttribute leaves the reader positioned on an attribute, which is why
            // GetLinkEnds first moves back to the element.
            reader.MoveToAttribute("uaid");
            var associationUid = reader.Value;

            reader.MoveToAttribute("uid");
            var uid = reader.Value;

            reader.MoveToAttribute("selfurl");
            var selfUrl = new RestUri(reader.Value, UriKind.RelativeOrAbsolute);

            // An Association without a removable attribute is treated as removable.
            var removable = true;
            if (reader.MoveToAttribute("removable"))
            {
                removable = XmlConvert.ToBoolean(reader.Value);
            }

            // ToList forces the lazy GetLinkEnds iterator to run now, while the reader is still on
            // this association; later reads move the reader on.
            var ends = this.GetLinkEnds(reader).ToList();

            if (ends.Count == 2)
            {
                return new Link(ends[0], ends[1], selfUrl, uid, associationUid, removable);
            }

            if (ends.Count == 1)
            {
                return new Link(ends.Single(), selfUrl, uid, associationUid, removable);
            }

            if (ends.Count == 0)
            {
                return new Link(selfUrl, uid, associationUid, removable);
            }
            else
            {
                throw new NotImplementedException("Associations with more than 2 links are not implemented.");
            }
        }

        private IEnumerable<LinkEnd> GetLinkEnds(XmlReader reader)
        {
            // The first End is found among the association's descendants. The second must be the next End sibling
            // of the first.
            reader.MoveToElement();
            var foundFirst = reader.ReadToDescendant("End", Definitions.ConfigurationXmlNamespace.NamespaceName);
            if (foundFirst)
            {
                // The End's href is passed both as the URI and, through UriPart, as the id. The
                // link end factory resolves the entity type from the data model.
                var hrefUri = new RestUri(reader["href"], UriKind.RelativeOrAbsolute);
                var sortIndex = reader["sortindex"];
                yield return this.linkEndFactory.Create(hrefUri, hrefUri.UriPart, sortIndex);
            }

            if (foundFirst && reader.ReadToNextSibling("End", Definitions.ConfigurationXmlNamespace.NamespaceName))
            {
                var hrefUri = new RestUri(reader["href"], UriKind.RelativeOrAbsolute);
                var sortIndex = reader["sortindex"];
                yield return this.linkEndFactory.Create(hrefUri, hrefUri.UriPart, sortIndex);
            }
        }

        private Stream GenerateStreamFromString(string s)
        {
            // The StreamWriter uses UTF-8 by default. It is flushed but not disposed, because
            // disposing it would also close the stream. Position is reset to 0 so XDocument.Load
            // reads from the start.
            var stream = new MemoryStream();
            var writer = new StreamWriter(stream);
            writer.Write(s);
            writer.Flush();
            stream.Position = 0;
            return stream;
        }
    }
}

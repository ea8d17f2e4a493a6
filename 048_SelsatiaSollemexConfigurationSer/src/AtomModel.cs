/*
 * Holds header values read from an Atom XML element: either id, updated time, title and subtitle
 * from a full entry, or only id and etag for a lightweight model. Fields the chosen constructor
 * does not set keep their defaults, such as a null etag for parsed entries.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Parser;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Interfaces;
using System;
using System.Xml.Linq;

namespace Selsatia.Sollemex.ConfigurationServiceClient
{
    public class AtomModel
    {
        private readonly string author;
        private readonly string id;

        private readonly string subTitle;

        private readonly DateTime updated;
        private readonly string title;
        private readonly string etag;

        public AtomModel(XElement xelement)
        {
            var parser = new XmlInterpreter(xelement);

            id = parser.GetElement("id").Value;
            // DateTime.Parse throws on an unparseable value, so a malformed updated element fails
            // the whole construction.
            updated = DateTime.Parse(parser.GetElement("updated").Value);
            title = parser.GetNodeValue(XmlConstants.AtomNamespace, "title");
            subTitle = parser.GetNodeValue(XmlConstants.AtomNamespace, "subtitle");
            // Author is always empty here; no author element is read.
            author = string.Empty;
        }

        public AtomModel(string id, string etag)
        {
            this.id = id;
            this.etag = etag;
        }

        public string Etag => etag;

        public string Title => title;

        public string SubTitle => subTitle;

        public string Id => id;

        public DateTime Updated => updated;

        public string Author => author;

        public static AtomModel Create(XElement element)
        {
            var parser = new XmlInterpreter(element);
            string localId = parser.GetElement("id").Value;

            // Only a direct child etag element in the configuration namespace is looked at; when
            // absent the etag stays null.
            var etagelement = element.Element(XmlNamespace.Configuration + "etag");
            string localEtag = etagelement != null ? etagelement.Value : null;

            return new AtomModel(localId, localEtag);
        }

        public static string GetEtag(XElement xelement)
        {
            var etagElement = xelement.Element(XmlNamespace.Configuration + "etag");
            if (etagElement != null)
            {
                return etagElement.Value;
            }

            return null;
        }
    }
}

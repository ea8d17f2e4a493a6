/*
 * Collects the shared constants of the configuration service in one static holder: media types,
 * XML namespaces, URI extensions, a global store partition address and short collection
 * identifiers.
 */
namespace Selsatia.Service.Configuration
{
    using Selsatia.BaseSystem.Url;
    using System;
    using System.Xml.Linq;

    internal class Definitions
    {
        public const string XmlResourceRepresenationExtension = "xml";

        public static readonly string ContentTypeApplicationAtomXml = "application/atom+xml";
        /// <summary>
        /// The entry and feed media types differ from ContentTypeApplicationAtomXml only by their
        /// type parameter.
        /// </summary>
        public static readonly string Atom10EntryMediaType = "application/atom+xml;type=entry";
        public static readonly string Atom10FeedMediaType = "application/atom+xml;type=feed";

        public static readonly String ContentTypeApplicationXml = "application/xml";
        public static readonly string ContentTypeApplicationXmlAssociations = "application/xml;type=associations";
        public static readonly String ContentTypeApplicationXmlChangesEvent = "application/xml;type=changesevent";
        public static readonly string ContentTypeApplicationOctetStream = "application/octet-stream";
        /// <summary>
        /// Static readonly fields are initialized in textual order, so this array must stay below
        /// both fields it lists; if it were moved above them, it would hold null entries.
        /// </summary>
        public static readonly string[] ContentTypesApplicationXml = { ContentTypeApplicationXml, ContentTypeApplicationAtomXml };

        /// <summary>
        /// These strings convert implicitly to XNamespace, and adding a local name with + yields a
        /// qualified XName in that namespace.
        /// </summary>
        public static readonly XNamespace ConfigurationXmlNamespace = "http://service.schema.selsatia.de/configuration";
        public static readonly XNamespace AtomNamespace = "http://www.w3.org/2005/Atom";

        public static readonly string FileRepresentationUriExtension = "bin";
        public static readonly string AtomRepresentationUriExtension = "atom";

        public static readonly RestUri GlobalStorePartitionUrl = new RestUri(string.Empty, UriKind.RelativeOrAbsolute);
        public static readonly string UndoStackCollectionUid = "ur";
        public static readonly string ProjectEntityCollectionUid = "p";
        public static readonly string ChangeLogCollectionUid = "cl";
        public static readonly string UserCollectionUid = "usr";
        public static readonly string GroupCollectionUid = "grp";

        public static readonly string CategoryFile = "category.file";
        public static readonly string CategoryAssociation = "association";
    }
}

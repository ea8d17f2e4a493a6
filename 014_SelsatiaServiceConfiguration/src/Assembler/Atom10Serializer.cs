/*
 * Turns configuration entities into Atom 1.0 entries and feeds, either as SyndicationItem objects
 * or written straight to an XmlWriter. CreateEntry picks the entry body by the entity's runtime
 * type: an XML document, a file reference or an undo-log record. Every entry then gets the same
 * related links, self or edit link and etag extension. WriteFeed and WriteFeeds wrap
 * WriteCollectionFeed, which writes a hand-built feed header and then one entry per entity. Link
 * URLs come from the injected IAtomLinkSerializer, and the optional IDataModelService supplies
 * entry categories for document entries.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel.Syndication;
using System.Xml;
using System.Xml.Linq;
using Selsatia.BaseSystem.Data;
using Selsatia.BaseSystem.Data.Document;
using Selsatia.BaseSystem.Data.File;
using Selsatia.BaseSystem.ExtensionMethods;
using Selsatia.BaseSystem.Url;
using Selsatia.Service.Configuration.Assembler.Link;
using Selsatia.Service.Configuration.Data.Key;
using Selsatia.Service.Configuration.Data.Undo;
using Selsatia.Service.Configuration.DataModel;
using Selsatia.Service.Configuration.Handler.Data;
using Selsatia.Service.Configuration.Resources;
using Selsatia.Service.Configuration.Service.DataModel;
using Selsatia.Service.Configuration.Syndication;
using XmlEntity = Selsatia.BaseSystem.Data.Document.XmlEntity;

namespace Selsatia.Service.Configuration.Assembler
{
    public class Atom10Serializer : IAtomSerializer
    {
        /// <summary>
        /// Raw Atom feed header written verbatim; placeholder 0 is the feed id, 1 the link
        /// relation, 2 the href. Values must be XML-escaped before formatting.
        /// </summary>
        internal const string FeedElementsFormatString = @"<title type=""text""/><id>{0}</id><updated>1970-01-01T00:00:00+01:00</updated><author><name>Service</name></author><link rel=""{1}"" href=""{2}"" />";

        /// <summary>
        /// Builds every self, edit, related and edit-media link, so all entry and feed output
        /// depends on it.
        /// </summary>
        private readonly IAtomLinkSerializer atomLinkSerializer;

        private readonly ITemplateProvider templateProvider;

        /// <summary>
        /// May be null; document entries then get no category.
        /// </summary>
        private readonly IDataModelService dataModelService;

        private EntityKeyFactory entityKeyFactory = new EntityKeyFactory();

        /// <summary>
        /// Only dataModelService has a default; without it CreateDocumentEntry adds no category.
        /// </summary>
        public Atom10Serializer(IAtomLinkSerializer linkSerializer, ITemplateProvider templateProvider, IDataModelService dataModelService = null)
        {
            this.atomLinkSerializer = linkSerializer;
            this.templateProvider = templateProvider;
            this.dataModelService = dataModelService;
        }

        /// <summary>
        /// To support a common root url per configuration
        /// </summary>
        public SyndicationFeed CreateRootSyndicationFeed(Uri selfUrl)
        {
            // The entry carries fixed placeholder content and a fixed timestamp, so the root feed
            // is the same for a given selfUrl.
            var content = new XElementSyndicationContent(new XElement("conf", "dummy data"), "application/xml");
            var item = new SyndicationItem("Service entry document", content, selfUrl, selfUrl.AbsoluteUri, new DateTime(1970, 1, 1));
            item.Categories.Add(new SyndicationCategory { Name = "servicedocument" });
            item.Links.Add(this.atomLinkSerializer.CreateSelfLink(selfUrl, true));
            if (atomLinkSerializer != null)
            {
                this.atomLinkSerializer.GetRelatedLinks(selfUrl).Foreach(link => item.Links.Add(link));                
            }
            IEnumerable<SyndicationItem> list = new List<SyndicationItem> { item };
            var feed = new SyndicationFeed("Configuration", "Configuration description", selfUrl, "configuration",
                                           new DateTime(1970, 1, 1), list);
            // The feed gets its own read-only self link, separate from the one on its single
            // entry.
            var link = this.atomLinkSerializer.CreateSelfLink(selfUrl, true);
            feed.Links.Add(link);

            return feed;
        }

        public void WriteFeed(string atomId, IEnumerable<IEntity> entities, Uri selfUrl, Access access, XmlWriter writer)
        {
            // The document start and end are written here and not in WriteCollectionFeed, so that
            // WriteFeeds can place several feeds in one document.
            writer.WriteStartDocument();
            WriteCollectionFeed(atomId, entities, selfUrl, access, writer);
            writer.WriteEndDocument();
        }

        //collection or doc
        public SyndicationItem CreateEntry(IEntity entity, RestUri selfUrl, Access access)
        {
            var syndicationItem = new SyndicationItem()
            {
                Id = entityKeyFactory.CreateDtoId(entity.Id),             
                LastUpdatedTime = entity.LastModified,
                PublishDate = entity.Created,
            };
      
            // The type checks run in order: XmlEntity, then IFileEntity, then UndoLogEntry. An
            // entity matching an earlier check never reaches a later one, and an entity matching
            // none keeps only the common parts added below.
            var xmlEntity = entity as XmlEntity;
            if (xmlEntity != null)
            {
                this.CreateDocumentEntry(syndicationItem, xmlEntity, selfUrl, access);
            }
            else
            {
                var fileEntity = entity as IFileEntity;
                if (fileEntity != null)
                {
                    this.CreateFileEntry(syndicationItem, selfUrl, access);
                }
                else
                {
                    var undoLogEntry = entity as UndoLogEntry;
                    if(undoLogEntry != null)
                        this.CreateUndoLogEntry(syndicationItem, undoLogEntry);
                }
            }

            syndicationItem.Authors.Add(new SyndicationPerson(string.Empty, string.Empty, string.Empty));

            //add links (ATTN: vs current config xml "link")
            this.AddLinks(syndicationItem, selfUrl);

            // The link is "self" only for Access.Read; every other access level gets "edit".
            var link = this.atomLinkSerializer.CreateSelfLink(selfUrl, access == Access.Read);
            syndicationItem.Links.Add(link);

            // The entity version is published as an etag element in the configuration namespace,
            // next to the standard Atom elements.
            var element = new XElement(Definitions.ConfigurationXmlNamespace + "etag", entity.Version.Value);
            using (var etagReader = element.CreateReader())
            {
                // The extension is read from the reader during Add, so the reader can be disposed
                // straight afterwards.
                syndicationItem.ElementExtensions.Add(etagReader);
            }

            return syndicationItem;
        }

        public void WriteFeeds(IDictionary<Uri, CollectionData> collections, XmlWriter writer)
        {
            writer.WriteStartDocument();
            // Each feed becomes a child of one "feedlist" root element in the Atom namespace. Each
            // dictionary key serves as that feed's self URL.
            writer.WriteStartElement("feedlist", Definitions.AtomNamespace.ToString());
            foreach (var pair in collections)
            {
                this.WriteCollectionFeed(pair.Value.CollectionUrn, pair.Value.Entities, pair.Key, pair.Value.Access, writer);
            }
            writer.WriteEndElement();
            writer.WriteEndDocument();
        }

        /// <summary>
        /// Only an Id and the file parts are set: no timestamps, author, self link, related links
        /// or etag, unlike CreateEntry.
        /// </summary>
        public SyndicationItem CreateFileReferenceEntry(EntityKey id, RestUri selfUrl, Access access)
        {
            var syndicationItem = new SyndicationItem()
            {
                Id = entityKeyFactory.CreateDtoId(id)
            };

            this.CreateFileEntry(syndicationItem, selfUrl, access);

            return syndicationItem;
        }

        /// <summary>
        /// Does nothing when there is no link serializer or it returns null. An empty sequence adds
        /// no links.
        /// </summary>
        public void AddLinks(SyndicationItem item, Uri selfUrl)
        {
            if (this.atomLinkSerializer != null)
            {
                var links = this.atomLinkSerializer.GetRelatedLinks(selfUrl);
                if (links != null)
                {
                    links.Foreach(link => item.Links.Add(link));
                }
            }
        }

        /// <summary>
        /// The result goes through WriteRaw, which bypasses the writer's escaping, so the id and
        /// URL are escaped here. For example, with Access.Write the relation becomes "edit".
        /// </summary>
        private static string BuildFeedElements(string atomId, Uri url, Access access)
        {
            return string.Format(FeedElementsFormatString, System.Security.SecurityElement.Escape(atomId), access == Access.Read ? "self" : "edit", System.Security.SecurityElement.Escape(Convert.ToString(url)));
        }

        private void CreateDocumentEntry(SyndicationItem item, XmlEntity xmlEntity, RestUri selfUrl, Access access)
        {
            // With write access the entry carries no body; the XML content is parsed and embedded
            // only for the other access levels.
            if (access != Access.Write)
            {
                item.Content = new XElementSyndicationContent(XElement.Parse(xmlEntity.Content), "application/xml");
            }
            if (this.dataModelService != null)
            {
                // The entity type of the owning collection becomes the entry category, when the
                // data model knows the collection. A collection holding several entity types names them
                // separated by blanks; an entry's category is the one its root element names.
                var collection = this.dataModelService.Get(selfUrl).GetCollection(selfUrl.TrimBase()) as EntityCollection;
                if (collection != null)
                {
                    var entityTypes = collection.EntityType?.Split(' ');
                    // Example: EntityType "Device Sensor" and root element "sensor" match
                    // case-insensitively, and the category is "Sensor" as spelled in the type
                    // list. A root element "pump" matches nothing and falls back to "Device".
                    var category = entityTypes == null || entityTypes.Length == 1 ? collection.EntityType
                        : entityTypes.FirstOrDefault(t => string.Equals(t, XElement.Parse(xmlEntity.Content).Name.LocalName, StringComparison.OrdinalIgnoreCase)) ?? entityTypes[0];
                    item.Categories.Add(new SyndicationCategory { Name = category });
                }
            }
        }

        private void CreateUndoLogEntry(SyndicationItem item, UndoLogEntry undoLogEntry)
        {
            // The title is a fixed "c". The entry body comes from the "undostack" template.
            item.Title = new TextSyndicationContent("c");
            var id = entityKeyFactory.CreateDtoId(undoLogEntry.Id);
            // Example: an undoable entry with Url "x" gives
            // "operations/undostack/undo?logentryurl=x"; a non-undoable one gives ".../redo?...".
            var operation = $"operations/undostack/{(undoLogEntry.Undoable ? "undo" : "redo")}?logentryurl={undoLogEntry.Url}";
            // The template must have a root with EntityId, Undoable, SequenceNumber, OperationLink
            // and Change children in the configuration namespace. Element returns null for a
            // missing one, and the SetValue or Remove call on it then throws.
            XDocument changelogContentXml = XDocument.Parse(templateProvider.Get("undostack"));
            changelogContentXml.Root.Element(Definitions.ConfigurationXmlNamespace + "EntityId").SetValue(id);
            changelogContentXml.Root.Element(Definitions.ConfigurationXmlNamespace + "Undoable").SetValue(undoLogEntry.Undoable);
            changelogContentXml.Root.Element(Definitions.ConfigurationXmlNamespace + "SequenceNumber").SetValue(undoLogEntry.SequenceNumber);
            changelogContentXml.Root.Element(Definitions.ConfigurationXmlNamespace + "OperationLink").SetValue(operation);
            // The template's own Change element is always removed. It is replaced only by the one
            // taken from the log entry's changelog.
            changelogContentXml.Root.Element(Definitions.ConfigurationXmlNamespace + "Change").Remove();
            if (undoLogEntry.ChangelogContent != null)
                changelogContentXml.Root.Add(XDocument.Parse(undoLogEntry.ChangelogContent).Element(Definitions.ConfigurationXmlNamespace + "Change"));

            item.Content = new XElementSyndicationContent(changelogContentXml.Root, "application/xml");
            item.Categories.Add(new SyndicationCategory { Name = "undostack" });
        }

        private void CreateFileEntry(SyndicationItem item, RestUri selfUrl, Access access)
        {
            // Path.ChangeExtension replaces whatever follows the last dot of the final segment
            // with the file representation extension, or appends it when there is none.
            var fileUrl = new RestUri(Path.ChangeExtension(selfUrl.ToString(), Definitions.FileRepresentationUriExtension), UriKind.RelativeOrAbsolute);

            // The edit-media link points at the binary representation, and the content below
            // references the same URL through its src attribute.
            var link = new SyndicationLink
            {
                Uri = this.atomLinkSerializer.CreateRelatedUrl(fileUrl),
                RelationshipType = "edit-media",
                MediaType = Definitions.ContentTypeApplicationOctetStream
            };

            item.Links.Add(link);

            item.Categories.Add(new SyndicationCategory { Name = Definitions.CategoryFile });

            // The content carries no inline data, only a reference, as implemented by
            // UrlSyndicationContent.
            item.Content = new UrlSyndicationContent(fileUrl.TrimmedBaseUri(), Definitions.ContentTypeApplicationOctetStream);
        }

        private void WriteCollectionFeed(string atomId, IEnumerable<IEntity> entities, Uri selfUrl, Access access, XmlWriter writer)
        {
            writer.WriteStartElement("feed", Definitions.AtomNamespace.ToString());

            var feedElements = BuildFeedElements(atomId, selfUrl, access);
            // The header is injected as raw text right after the feed start tag, before any entry.
            writer.WriteRaw(feedElements);

            // A null entity sequence yields a feed with a header and no entries.
            if (entities != null)
            {
                foreach (var entity in entities)
                {
                    // Each entry URL is the entity's own Url appended to the root of the feed URL,
                    // not to the feed URL itself.
                    this.CreateEntry(entity, RestUri.FromUri(selfUrl).RootUrl.Append(entity.Url.ToString()), access)
                        .GetAtom10Formatter()
                        .WriteTo(writer);
                }
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Atom content given out of line: the content element holds only a src attribute and a
        /// type, with no body.
        /// </summary>
        internal class UrlSyndicationContent : SyndicationContent
        {
            private readonly Uri url;

            private readonly string mediatype;

            /// <summary>
            /// url is required; mediatype may be null and then becomes the content Type as is.
            /// </summary>
            public UrlSyndicationContent(Uri url, string mediatype)
            {
                if (url == null)
                {
                    throw new ArgumentNullException("url");
                }

                this.url = url;
                this.mediatype = mediatype;
            }

            /// <summary>
            /// Used by Clone; the copy shares the same Uri instance and media type.
            /// </summary>
            protected UrlSyndicationContent(UrlSyndicationContent source)
            {
                if (source == null)
                {
                    throw new ArgumentNullException("source");
                }

                this.url = source.url;
                this.mediatype = source.mediatype;
            }

            public Uri Url
            {
                get { return this.url; }
            }

            public override string Type
            {
                get { return this.mediatype; }
            }

            public override SyndicationContent Clone()
            {
                return new UrlSyndicationContent(this);
            }

            protected override void WriteContentsTo(XmlWriter writer)
            {
                if (writer == null)
                {
                    throw new ArgumentNullException("writer");
                }

                // This attribute is the only thing written inside the content element.
                writer.WriteAttributeString("src", this.url.ToString());
            }
        }
    }
}

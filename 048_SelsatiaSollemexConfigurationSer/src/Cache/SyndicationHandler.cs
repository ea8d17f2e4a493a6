/*
 * Parses an Atom-style XML feed from a forward-only XmlReader into a SimpleSyndicationFeed and its
 * entries. CreateSyndicationFeed walks every element and, on an entry, hands the same reader to
 * CreateEntry, which consumes up to that entry's end tag, so id and link elements inside entries
 * never reach the feed-level branches. Each method pairs the last link href with the last id text
 * into an IdObject. Converted qualified names and entity types are memoized in static thread-safe
 * dictionaries keyed by raw attribute text and shared by all calls.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Types;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Xml;
using System.Xml.Linq;
using System;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Cache
{
    public class SyndicationHandler
    {
        private static readonly TypeConverter QualifiedNameConverter = TypeDescriptor.GetConverter(typeof(QualifiedName));
        /// <summary>
        /// Each distinct qname string is converted once and reused afterwards, though concurrent
        /// GetOrAdd calls may run the factory more than once.
        /// </summary>
        private static readonly ConcurrentDictionary<string, QualifiedName> QualifiedNameCache = new ConcurrentDictionary<string, QualifiedName>();
        private static readonly TypeConverter EntityTypeConverter = TypeDescriptor.GetConverter(typeof(EntityType));
        private static readonly ConcurrentDictionary<string, EntityType> EntityTypeCache = new ConcurrentDictionary<string, EntityType>();

        /// <summary>
        /// Reads to the end of input; later id or link elements overwrite earlier ones, so the last
        /// seen wins, and either stays null if absent.
        /// </summary>
        public static SimpleSyndicationFeed CreateSyndicationFeed(XmlReader reader)
        {
            var feed = new SimpleSyndicationFeed();
            string id = null;
            string link = null;

            while (reader.Read())
            {
                if (reader.NodeType != XmlNodeType.Element)
                    continue;

                if (reader.LocalName == "id")
                {
                    // Steps from the start tag onto its text node before reading the content.
                    reader.Read();
                    id = reader.ReadContentAsString();
                }
                else if (reader.LocalName == "link")
                {
                    link = reader.GetAttribute("href");
                }
                else if (reader.LocalName == "entry")
                {
                    // CreateEntry returns with the reader on the entry end tag, so the next Read
                    // moves past it.
                    feed.Entries.Add(CreateEntry(reader));
                }
            }

            feed.Id = new IdObject(link, id);
            return feed;
        }

        public static SimpleSyndicationItem CreateEntry(XmlReader reader)
        {
            var item = new SimpleSyndicationItem();
            string id = null;
            string link = null;


            // Entered on the entry start tag, so the first pass reads past it; the loop stops at
            // the matching end tag or when input runs out.
            while (reader.NodeType != XmlNodeType.EndElement || reader.LocalName != "entry")
            {
                if (!reader.Read())
                    break;

                if (reader.NodeType != XmlNodeType.Element)
                    continue;

                if (reader.LocalName == "id")
                {
                    reader.Read();
                    id = reader.ReadContentAsString();
                    continue;
                }

                if (reader.LocalName == "link")
                {
                    var qname = reader.GetAttribute("qname");
                    // A link without qname supplies the entry's own href; links that have one
                    // become typed links.
                    if (qname == null)
                    {
                        link = reader.GetAttribute("href");
                        continue;
                    }

                    var cat = reader.GetAttribute("cat");
                    // A missing cat, or a conversion result that is not an EntityType, falls back
                    // to Content, unlike the category term below, which is cast directly.
                    var entry = new SimpleSyndicationLink
                    {
                        Qname = QualifiedNameCache.GetOrAdd(qname, q => (QualifiedName)QualifiedNameConverter.ConvertFrom(q)),
                        Cat = cat == null ? EntityType.Content : EntityTypeCache.GetOrAdd(cat, c => EntityTypeConverter.ConvertFrom(c) as EntityType? ?? EntityType.Content),
                        MediaType = reader.GetAttribute("type"),
                        Uri = reader.GetAttribute("href"),
                        Uaid = reader.GetAttribute("uaid")
                    };
                    item.Links.Add(entry);
                    continue;
                }

                if (reader.LocalName == "etag")
                {
                    reader.Read();
                    item.Etag = reader.ReadContentAsString();
                    continue;
                }

                if (reader.LocalName == "category")
                {
                    var term = reader.GetAttribute("term");
                    item.Category = EntityTypeCache.GetOrAdd(term, c => (EntityType)EntityTypeConverter.ConvertFrom(c));
                    continue;
                }

                if (reader.LocalName == "content")
                {
                    // Disposing the subtree reader leaves the outer reader on the content end tag,
                    // so content children are never matched by this loop.
                    using (var subTree = reader.ReadSubtree())
                        item.Content = XElement.Load(subTree);
                }
            }

            item.Id = new IdObject(link, id);
            return item;
        }
    }
}

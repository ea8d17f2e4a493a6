using System.Collections.Generic;
using System.Xml.Linq;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Contracts
{
    /// <summary>
    /// An Atom feed as read by the syndication handler: its id and its entries.
    /// </summary>
    public class SimpleSyndicationFeed
    {
        public IIdObject Id { get; set; }

        public List<SimpleSyndicationItem> Entries { get; } = new List<SimpleSyndicationItem>();
    }

    /// <summary>
    /// An Atom entry as read by the syndication handler: id, etag, category, typed links and content.
    /// </summary>
    public class SimpleSyndicationItem
    {
        public IIdObject Id { get; set; }

        public string Etag { get; set; }

        public EntityType Category { get; set; }

        public XElement Content { get; set; }

        public List<SimpleSyndicationLink> Links { get; } = new List<SimpleSyndicationLink>();
    }

    /// <summary>
    /// A typed link of an Atom entry (one with a qname attribute).
    /// </summary>
    public class SimpleSyndicationLink
    {
        public QualifiedName Qname { get; set; }

        public EntityType Cat { get; set; }

        public string MediaType { get; set; }

        public string Uri { get; set; }

        public string Uaid { get; set; }
    }
}

/*
 * Declares building Atom syndication output: a root feed for a URL, a feed or a single entry
 * shaped by an Access level, and several collection feeds written together.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel.Syndication;
using System.Xml;
using Selsatia.BaseSystem.Data;
using Selsatia.BaseSystem.Url;
using Selsatia.Service.Configuration.Handler.Data;

namespace Selsatia.Service.Configuration.Assembler
{
    public interface IAtomSerializer
    {
        SyndicationFeed CreateRootSyndicationFeed(Uri selfUrl);

        void WriteFeed(string atomId, IEnumerable<IEntity> entities, Uri selfUrl, Access access, XmlWriter writer);

        SyndicationItem CreateEntry(IEntity entity, RestUri selfUrl, Access access);

        void WriteFeeds(IDictionary<Uri, CollectionData> collections, XmlWriter writer);
    }
}

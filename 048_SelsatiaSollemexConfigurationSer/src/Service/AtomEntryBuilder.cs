/*
 * Builds an Atom entry XML element from content and an entity type by filling a SyndicationItem
 * and serializing it.
 */
using System;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Model;
using Selsatia.Sollemex.ConfigurationServiceClient.Parser;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Service
{
    public class AtomEntryBuilder
    {
        public static XElement Build(XElement content, EntityType entityType)
        {
            // Both the publish and last-updated times get this one value: DateTime.MinValue
            // converted to UTC and wrapped in a DateTimeOffset, so no real time is written into
            // the entry.
            DateTimeOffset date = new DateTimeOffset(DateTime.MinValue.ToUniversalTime());
            var syndicationItem = new System.ServiceModel.Syndication.SyndicationItem();
            syndicationItem.SetContent(content);
            syndicationItem.PublishDate = date;
            syndicationItem.LastUpdatedTime = date;
            // The category is set from the entity type before serializing, so it is part of the
            // returned XML.
            syndicationItem.SetCategory(entityType);
            return syndicationItem.AsXml();
        }
    }
}

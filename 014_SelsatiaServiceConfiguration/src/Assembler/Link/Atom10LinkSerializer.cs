/*
 * Produces Atom links for configuration resources. CreateSelfLink and CreateRelatedUrl shape
 * single links or URLs, with the configured base path stripped from related URLs. GetRelatedLinks
 * asks the data model for the child collections of a URL and yields one "related" link per
 * collection. Each link is tagged with the collection's qualified name, media type and category
 * according to whether it is an entity, association or file collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel.Syndication;
using System.Xml;
using Selsatia.BaseSystem.Helper;
using Selsatia.BaseSystem.Url;
using Selsatia.Service.Configuration.DataModel;
using Selsatia.Service.Configuration.Service.DataModel;
using log4net;

namespace Selsatia.Service.Configuration.Assembler.Link
{
    public class Atom10LinkSerializer : IAtomLinkSerializer
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(Atom10LinkSerializer));

        /// <summary>
        /// Marks association-collection links, as opposed to the Atom feed media type used for
        /// entity and file collections.
        /// </summary>
        private const string MediaTypeAssociationsXml = "application/xml;type=associations";

        /// <summary>
        /// Kept without leading slashes. Null turns off base-path stripping in CreateRelatedUrl.
        /// </summary>
        private readonly string baseUrl;

        private readonly IDataModelService dataModelService;

        public Atom10LinkSerializer(string baseUrl = null, IDataModelService dataModelService = null)
        {
            this.baseUrl = baseUrl;
            this.dataModelService = dataModelService;

            if (baseUrl != null)
            {
                this.baseUrl = baseUrl.TrimStart('/');
            }
        }

        /// <summary>
        /// Written as an iterator, so no data-model call happens until the result is enumerated.
        /// Without a data model service the sequence is empty.
        /// </summary>
        public IEnumerable<SyndicationLink> GetRelatedLinks(Uri url)
        {
            if (this.dataModelService != null)
            {
                // The URL is first made relative to the base path, and that relative form picks
                // the data model and the collections.
                var entityUrl = RestUri.FromUri(this.CreateRelatedUrl(url));
                IEnumerable<ICollection> childCollections;
                IDataModel dataModel;

                // An empty relative URL means the configuration root, whose collections come from
                // GetRootCollections rather than from a parent entity.
                if (!string.IsNullOrEmpty(entityUrl.ToString()))
                {
                    dataModel = this.dataModelService.Get(entityUrl);
                    childCollections = dataModel.GetChildCollections(entityUrl.ToString());
                }
                else
                {
                    dataModel = this.dataModelService.Get(string.Empty);
                    childCollections = dataModel.GetRootCollections();
                }

                if (childCollections != null)
                {
                    foreach (var childCollection in childCollections)
                    {
                        var link = new SyndicationLink
                        {
                            Uri = this.CreateRelatedUrl(entityUrl.Append(childCollection.UriPart)),
                            RelationshipType = "related",
                            Title = childCollection.Title
                        };

                        if (childCollection.QualifiedName != null)
                        {
                            // The qname attribute is written only when the collection has a
                            // qualified name.
                            link.AttributeExtensions.Add(new XmlQualifiedName("qname"), childCollection.QualifiedName);
                        }

                        // set type from colletion
                        var entityCollection = childCollection as EntityCollection;
                        if (entityCollection != null)
                        {
                            HandleEntityCollection(entityCollection, link);
                        }

                        var associationCollection = childCollection as AssociationCollection;
                        if (associationCollection != null)
                        {
                            this.HandleAssociationCollection(dataModel, associationCollection, link);
                        }

                        var fileCollection = childCollection as FileCollection;
                        if (fileCollection != null)
                        {
                            HandleFileCollection(fileCollection, link);
                        }

                        yield return link;
                    }
                }
                else
                {
                    // A null collection list is logged; an empty list yields no links and logs
                    // nothing.
                    Log.InfoFormat("No related links found on url '{0}'!", url);
                }
            }
        }

        public SyndicationLink CreateSelfLink(Uri url, bool readOnly)
        {
            return new SyndicationLink
            {
                Uri = url,
                RelationshipType = readOnly ? "self" : "edit"
            };
        }

        public Uri CreateRelatedUrl(Uri url)
        {
            if (this.baseUrl != null)
            {
                // With a base path the result is always relative. For an absolute URL only its
                // path and query are kept before the base is cut, so scheme and host are dropped.
                return url.IsAbsoluteUri
                            ? new Uri(this.CutRelativeBaseUri(url.PathAndQuery), UriKind.Relative)
                            : new Uri(this.CutRelativeBaseUri(url.ToString()), UriKind.Relative);
            }

            // Without a base path the URL is returned unchanged, whether absolute or relative.
            return url;
        }

        private static void HandleFileCollection(FileCollection collection,
            SyndicationLink link)
        {
            link.MediaType = Definitions.Atom10FeedMediaType;
            link.AttributeExtensions.Add(new XmlQualifiedName("cat"), Definitions.CategoryFile);
        }

        private static void HandleEntityCollection(EntityCollection entityCollection, SyndicationLink link)
        {
            link.MediaType = Definitions.Atom10FeedMediaType;
            // Without an entity type, the link keeps the feed media type but gets no "cat"
            // attribute.
            if (entityCollection.EntityType != null)
            {
                link.AttributeExtensions.Add(new XmlQualifiedName("cat"),
                    entityCollection.EntityType);
            }
        }

        private void HandleAssociationCollection(IDataModel dataModel,
            AssociationCollection associationCollection, SyndicationLink link)
        {
            link.MediaType = MediaTypeAssociationsXml;
            // The "uaid" attribute carries the association's identifier.
            link.AttributeExtensions.Add(new XmlQualifiedName("uaid"), associationCollection.AssociatonUid);

            // zugeordnete Seite des Ende finden (dauert)
            var associatedEnd = dataModel.GetAssociatedEnd(associationCollection);
            // The category is taken only from the first collection of the associated end, and only
            // when that collection is an entity collection.
            var collection = dataModel.GetCollectionByUid(associatedEnd.CollectionUids.ElementAt(0)) as EntityCollection;
            if (collection != null)
            {
                link.AttributeExtensions.Add(new XmlQualifiedName("cat"), collection.EntityType);
            }
        }

        private string CutRelativeBaseUri(string url)
        {
            // Only a leading base made of whole path segments is removed; for example, base "api"
            // turns "/api/x/api" into "x/api".
            var path = url.TrimStart('/');
            var prefix = this.baseUrl.TrimEnd('/');
            // The trailing slash is removed from the prefix, and the boundary check stops a base
            // "api" from also cutting "apiv2/x".
            if (prefix.Length > 0 && path.StartsWith(prefix, StringComparison.Ordinal)
                && (path.Length == prefix.Length || path[prefix.Length] == '/' || path[prefix.Length] == '?'))
            {
                path = path.Substring(prefix.Length);
            }

            return path.TrimStart('/');
        }
    }
}

/*
 * Answers questions about the resource tree described by a built-in XML data model, which is
 * parsed from a resource when the instance is created. It can list the child collection URLs under
 * a resource, skipping excluded qualified names. It can also check whether a relative entity path
 * matches the model's UriPart hierarchy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.NotTranslatedResources;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Model;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Service
{
    public class DataModel : IDataModel
    {
        /// <summary>
        /// Finds the collection element for the parent's resource path and takes its direct
        /// children. It drops excluded or unnamed ones and appends each child's UriPart to
        /// parentUri. If the path does not resolve, the result is an empty list, and a kept child
        /// with no UriPart attribute throws.
        /// </summary>
        public IEnumerable<Uri> GetChildrenCollectionUrls(XElement dataModel, RestUri parentUri, IEnumerable<QualifiedName> excluding)
        {
            var collections = FilterCollections(
                ChildrenCollectionsAt(dataModel, parentUri.ParentResourceUrl)?.Elements() ?? Enumerable.Empty<XElement>(),
                excluding);

            IList<Uri> collectionUris = new List<Uri>();

            foreach (var collection in collections)
            {
                var resourceName = collection.Attribute("UriPart").Value;
                var newParentUri = parentUri.Append(resourceName);

                collectionUris.Add(newParentUri);
            }

            return collectionUris;
        }

        /// <summary>
        /// Walks the path one segment at a time. Segments beginning with "$" are skipped without
        /// going down a level, and the others must match exactly one child's UriPart, ignoring
        /// case. For "projects/$1/items", it matches projects, keeps that level for $1 and matches
        /// items. An empty path counts as existing.
        /// </summary>
        public bool ExistInCurrent(string entityUri)
        {
            XElement localXml = CurrentDataModelXml;

            while (!string.IsNullOrEmpty(entityUri))
            {
                string firstSegment = entityUri.Split('/').First();

                if (!firstSegment.StartsWith("$"))
                {
                    // SingleOrDefault throws if two children share the same UriPart.
                    localXml = localXml.Elements()
                        .SingleOrDefault(e => e.Attribute(DataModelConstants.UriPartAttributeName) != null &&
                                              e.Attribute(DataModelConstants.UriPartAttributeName).Value.Equals(firstSegment, StringComparison.OrdinalIgnoreCase));

                    if (localXml == null)
                    {
                        return false;
                    }
                }

                if (entityUri.Length == firstSegment.Length)
                {
                    return true;
                }

                // Drops the segment and its slash. A trailing slash leaves an empty string, which
                // ends the loop with true.
                entityUri = entityUri.Remove(0, firstSegment.Length + 1);
            }

            return true;
        }

        /// <summary>
        /// Segments alternate between collection name and id. Each name is searched among all
        /// descendants of the current element for an EntityCollection with the same UriPart
        /// (case-sensitive), and the id after it is skipped. For "projects/42/devices" it returns
        /// the devices collection under projects. A path with an even number of segments, such as
        /// "projects/42", returns null.
        /// </summary>
        private static XElement ChildrenCollectionsAt(XElement dataModel, string uri)
        {
            List<string> uriSegments = uri.Split('/').ToList();
            XElement xml = dataModel;

            while (uriSegments.Any())
            {
                if (xml == null)
                {
                    return null;
                }

                xml = xml.Descendants().FirstOrDefault(d => d.Name == XmlNamespace.Configuration + "EntityCollection" && d.Attributes().Any(a => a.Name == DataModelConstants.UriPartAttributeName) && d.Attributes().First(a=>a.Name==DataModelConstants.UriPartAttributeName).Value == uriSegments.First());

                uriSegments.Remove(uriSegments.First());

                if (!uriSegments.Any())
                {
                    return xml;
                }

                uriSegments.Remove(uriSegments.First());
            }

            return null;
        }

        /// <summary>
        /// Keeps only elements that have a QualifiedName attribute and whose value is not among the
        /// excluded names in lower case. The comparison is exact, so only lower-case attribute
        /// values can match an exclusion.
        /// </summary>
        private static IEnumerable<XElement> FilterCollections(IEnumerable<XElement> collectionXmls,
            IEnumerable<QualifiedName> excluding)
        {
            return collectionXmls.Where(col =>
            {
                var attribute = col.Attribute(DataModelConstants.QualifiedNameAttributeName);
                return attribute != null &&
                       !excluding.Select(qn => qn.ToString().ToLowerInvariant()).Contains(attribute.Value);
            });
        }
        
        public XElement CurrentDataModelXml { get; } =
            XElement.Parse(Resources.Selsatia_Service_RestDataModel);
    }
}

/*
 * Implements URI analysis by parsing each input into a RestUri and reading parts from it or
 * deriving parts with it. The IIdObject overload reuses the Uri overload on the child's id URI.
 */
using System;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Model;

namespace Selsatia.Sollemex.ConfigurationServiceClient
{
    public class UriLogicalAnalyser : IUriLogicalAnalyser
    {
        public Uri GetBaseUri(Uri uri)
        {
            return new Uri(RestUri.FromUri(uri).BaseUri, UriKind.RelativeOrAbsolute);
        }

        public Uri GetParentUri(Uri uri)
        {
            // When there is no parent resource URL, the input URI is returned unchanged rather
            // than null.
            if (RestUri.FromUri(uri).ParentResourceUrl != null)
            {
                return RestUri.FromUri(uri).ParentResourceUrl.TrimBase();
            }
            return uri;
        }

        public Uri GetParentEntityUri(Uri entityUri)
        {
            var uri = RestUri.FromUri(entityUri);
            // Only URIs that end in an entity are accepted, and others raise ArgumentException
            // naming entityUri.
            if (!uri.EndsWithEntity)
            {
                throw new ArgumentException(string.Format("The uri does not represent an entity uri. It is possibly a collection uri"), "entityUri");
            }
            // Takes the parent of the parent: the first step leaves the entity for its containing
            // resource, and the second reaches the resource above that.
            return uri.ParentResourceUrl.ParentResourceUrl;
        }

        public IIdObject GetParentEntityUri(IServiceObject child)
        {
            var uri = this.GetParentEntityUri(child.Id.Uri);
            // Wraps the string form of the derived URI in a new IdObject.
            return new IdObject(uri.ToString());
        }

        public string GetParentId(Uri uri)
        {
            return RestUri.FromUri(uri).ParentId;
        }

        public Uri AppendParameter(Uri uri, string name, string value)
        {
            return RestUri.FromUri(uri).AppendParameter(name, value);
        }
    }
}

/*
 * Stores a link as a URI relative to an ancestor of a given type, together with an entity type
 * string. Equality and hashing use only RelativeUri. FromAbsoluteUri removes the ancestor part,
 * and GetIdObject appends the relative part to the ancestor of another URI.
 */
using System;
using System.Globalization;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Model;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Repository
{
    public class EntityLink
    {
        private EntityLink(string relativeUri, string type)
        {
            EntityType = type;
            RelativeUri = relativeUri;
        }

        public string RelativeUri { get; private set; }

        public string EntityType { get; private set; }

        /// <summary>
        /// A null URI is stored as empty.
        /// </summary>
        public static EntityLink FromRelativeUri(string relativeUri, string type)
        {
            return new EntityLink(relativeUri ?? string.Empty, type);
        }

        /// <summary>
        /// An empty URI gives an empty link and skips the RestUri parsing.
        /// </summary>
        public static EntityLink FromAbsoluteUri(string absoluteUri, string type, QualifiedName name)
        {
            if (string.IsNullOrEmpty(absoluteUri))
            {
                return new EntityLink(string.Empty, type);
            }
            var restUri = new RestUri(absoluteUri, UriKind.RelativeOrAbsolute);
            // The type name is lowercased in invariant culture to find the ancestor. Replace
            // removes every occurrence of the ancestor text, not only the leading one.
            var parentUri = restUri.AncestorUrlOfType(name.ToString().ToLower(CultureInfo.InvariantCulture));
            return new EntityLink(absoluteUri.Replace(parentUri.ToString(), string.Empty), type);
        }

        /// <summary>
        /// Two nulls are equal, and null never equals a non-null link.
        /// </summary>
        public static bool operator ==(EntityLink link1, EntityLink link2)
        {
            if (ReferenceEquals(link1, null))
            {
                return ReferenceEquals(link2, null);
            }

            return ReferenceEquals(link2, null) ? false : link1.Equals(link2);
        }

        public static bool operator !=(EntityLink link1, EntityLink link2)
        {
            return !(link1 == link2);
        }

        /// <summary>
        /// An empty parent URI throws, while an empty link returns null. Otherwise the relative
        /// part is appended to the parent URI's ancestor of the named type.
        /// </summary>
        public IIdObject GetIdObject(string parentUri, QualifiedName name)
        {
            if (string.IsNullOrEmpty(parentUri))
            {
                throw new ArgumentNullException("parentUri");
            }
            if (string.IsNullOrEmpty(RelativeUri))
            {
                return null;
            }
            var restUri = new RestUri(parentUri, UriKind.RelativeOrAbsolute);
            var parentRestUri = new RestUri(restUri.AncestorUrlOfType(name.ToString().ToLower(CultureInfo.InvariantCulture)), UriKind.RelativeOrAbsolute);
            var absoluteUri = parentRestUri.Append(RelativeUri).ToString();
            return new IdObject(absoluteUri);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }
            return obj is EntityLink && Equals((EntityLink)obj);
        }

        /// <summary>
        /// Matches Equals by hashing only RelativeUri.
        /// </summary>
        public override int GetHashCode()
        {
            if (RelativeUri == null)
            {
                return 0;
            }
            return RelativeUri.GetHashCode();
        }

        /// <summary>
        /// Ordinal, case-sensitive comparison. EntityType is ignored.
        /// </summary>
        private bool Equals(EntityLink other)
        {
            return string.Equals(RelativeUri, other.RelativeUri);
        }
    }
}

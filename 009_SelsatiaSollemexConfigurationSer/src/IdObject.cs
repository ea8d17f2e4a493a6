using System;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.Serialization;
using Selsatia.Sollemex.Universal.Model;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Contracts
{
    /// <summary>
    /// Id and relative uri of a service object. Uris name collections and entities in turn, an
    /// entity segment being "$" and its id: "projects/$1/devices/$2".
    /// </summary>
    [Serializable]
    public class IdObject : IIdObject
    {
        private const string ProjectsSegment = "projects/$";

        private readonly string uriString;

        private readonly string id;

        public IdObject(string uri, string id)
        {
            this.uriString = ToRelative(uri);
            this.id = id ?? new RestUri(this.uriString, UriKind.Relative).TargetEntityId;
        }

        public IdObject(string uri)
            : this(uri, null)
        {
        }

        public IdObject(Uri uri, string id)
            : this(uri?.OriginalString, id)
        {
        }

        protected IdObject(SerializationInfo info, StreamingContext context)
            : this(info.GetString("Uri"), info.GetString("Id"))
        {
        }

        public RestUri Uri => new RestUri(this.uriString, UriKind.Relative);

        public string UriString => this.uriString;

        public string Id => this.id;

        /// <summary>
        /// Ids compare by Id alone, so the hash is that of the Id (0 for none).
        /// </summary>
        public int HashCode => string.IsNullOrEmpty(this.id) ? 0 : this.id.GetHashCode();

        public static string GetChildCollectionUri(string uri, QualifiedName qualifiedName)
        {
            return GetChildCollectionUri(uri, ToUriPart(qualifiedName));
        }

        public static string GetChildCollectionUri(string uri, string collectionName)
        {
            return uri.TrimEnd('/') + "/" + collectionName;
        }

        public static string CreateUriForCollectionEntry(string collectionUri, string entityId)
        {
            return collectionUri.TrimEnd('/') + "/$" + entityId;
        }

        public static IdObject CreateNewId(string collectionUri)
        {
            var newId = Guid.NewGuid().ToString();
            return new IdObject(CreateUriForCollectionEntry(collectionUri, newId), newId);
        }

        public static IdObject CreateNewId(string parentUri, QualifiedName childCollection)
        {
            return CreateNewId(GetChildCollectionUri(parentUri, childCollection));
        }

        public static IdObject CreateNewId(IServiceObject parent, QualifiedName childCollection)
        {
            return CreateNewId(parent.Id.UriString, childCollection);
        }

        /// <summary>
        /// The id of an entry with the given guid in the child collection of the parent.
        /// </summary>
        public static IdObject CreateNewIdWithGuid(string parentUri, QualifiedName childCollection, string guid)
        {
            return new IdObject(CreateUriForCollectionEntry(GetChildCollectionUri(parentUri, childCollection), guid), guid);
        }

        public string GetProjectId()
        {
            int start = this.uriString.IndexOf(ProjectsSegment, StringComparison.OrdinalIgnoreCase);
            if (start < 0)
            {
                return string.Empty;
            }

            start += ProjectsSegment.Length;
            int end = this.uriString.IndexOf('/', start);
            return end < 0 ? this.uriString.Substring(start) : this.uriString.Substring(start, end - start);
        }

        public string GetParentId()
        {
            return this.GetParentIdObject()?.Id ?? string.Empty;
        }

        /// <summary>
        /// The entity that holds the collection this entity is in, or null for a top level entity.
        /// </summary>
        public IIdObject GetParentIdObject()
        {
            int slash = this.GetParentCollection().LastIndexOf('/');
            if (slash < 0)
            {
                return null;
            }

            var parentUri = this.uriString.Substring(0, slash);
            var parent = new IdObject(parentUri);
            return string.IsNullOrEmpty(parent.Id) ? null : parent;
        }

        public string CreateNewUriWithNewId()
        {
            return CreateUriForCollectionEntry(this.GetParentCollection(), Guid.NewGuid().ToString());
        }

        public string GetQualifiedNameOfParentCollection()
        {
            var collection = this.GetParentCollection();
            return collection.Substring(collection.LastIndexOf('/') + 1);
        }

        public bool HasParent(IIdObject parentId)
        {
            return parentId != null && this.uriString.StartsWith(parentId.UriString.TrimEnd('/') + "/", StringComparison.OrdinalIgnoreCase);
        }

        public bool IsParentWithoutProject(IIdObject childId)
        {
            return childId != null && WithoutProject(childId.UriString).StartsWith(WithoutProject(this.uriString).TrimEnd('/') + "/", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The collection this entity is in: the uri less its last "$id" segment.
        /// </summary>
        public string GetParentCollection()
        {
            var trimmed = this.uriString.TrimEnd('/');
            int slash = trimmed.LastIndexOf('/');
            return slash >= 0 && trimmed.Substring(slash + 1).StartsWith("$") ? trimmed.Substring(0, slash) : trimmed;
        }

        public bool IsChildOf(QualifiedName parentQualifiedName)
        {
            return string.Equals(this.GetQualifiedNameOfParentCollection(), ToUriPart(parentQualifiedName), StringComparison.OrdinalIgnoreCase);
        }

        public bool Equals(IIdObject other)
        {
            if (other == null || other.HashCode != this.HashCode)
            {
                return false;
            }

            return other.Id == null ? this.Id == null : other.Id.Equals(this.Id, StringComparison.InvariantCulture);
        }

        public override bool Equals(object right)
        {
            return this.Equals(right as IIdObject);
        }

        public override int GetHashCode()
        {
            return this.HashCode;
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Id", this.Id);
            info.AddValue("Uri", this.uriString);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "Id: {0}, uri: {1}", this.Id, this.uriString);
        }

        private static string ToUriPart(QualifiedName qualifiedName)
        {
            return (string)TypeDescriptor.GetConverter(typeof(QualifiedName)).ConvertTo(qualifiedName, typeof(string));
        }

        /// <summary>
        /// Absolute addresses are trimmed of their base, so one resource has one id on every host.
        /// </summary>
        private static string ToRelative(string uri)
        {
            if (uri != null && System.Uri.TryCreate(uri, UriKind.Absolute, out var absolute) && (absolute.Scheme == System.Uri.UriSchemeHttp || absolute.Scheme == System.Uri.UriSchemeHttps))
            {
                uri = new RestUri(uri, UriKind.Absolute).TrimBase().OriginalString;
            }

            return (uri ?? string.Empty).TrimStart('/');
        }

        private static string WithoutProject(string uri)
        {
            int start = uri.IndexOf(ProjectsSegment, StringComparison.OrdinalIgnoreCase);
            if (start < 0)
            {
                return uri;
            }

            int end = uri.IndexOf('/', start + ProjectsSegment.Length);
            return end < 0 ? string.Empty : uri.Substring(end + 1);
        }
    }
}

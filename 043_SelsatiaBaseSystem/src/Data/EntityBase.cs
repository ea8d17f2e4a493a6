using System;

namespace Selsatia.BaseSystem.Data
{
    /// <summary>
    /// A common resource base type.
    /// </summary>
    public abstract class EntityBase : IEntity
    {
        private RowVersion rowVersion;

        /// <summary>
        /// Initializes a new instance of the <see cref="EntityBase"/> class.
        /// All parameters except the created date must be initialized for the object.
        /// The last modified parameter is automatically converted to universal time for default.
        /// </summary>
        /// <param name="id">The resource identifier.</param>
        /// <param name="created">The time when the resource was created.</param>
        /// <param name="lastModified">The last time when the resource was modified.</param>
        /// <param name="url">The resource url.</param>
        /// <param name="parentId">The comment parent identifier</param>
        /// <exception cref="System.ArgumentNullException">
        /// id
        /// or
        /// url
        /// </exception>
        protected EntityBase(EntityKey id, DateTime created, DateTime lastModified, Uri url, EntityKey parentId = null)
        {
            // Only id and url are required. Created and parentId are not checked.
            if (id == null)
            {
                throw new ArgumentNullException("id");
            }
            if (url == null)
            {
                throw new ArgumentNullException("url");
            }

            Id = id;
            // Created is stored as given, with no conversion, unlike LastModified.
            Created = created;
            // ToUniversalTime treats a DateTimeKind.Unspecified value as local time and leaves a
            // UTC value unchanged.
            LastModified = lastModified.ToUniversalTime();
            Url = url;
            ParentId = parentId;
        }

        /// <summary>
        /// Gets the url.
        /// </summary>
        /// <value>
        /// The url.
        /// </value>
        public Uri Url { get; set; }

        /// <summary>
        /// Gets the created timestamp. 
        /// </summary>
        /// <value>
        /// The created timestamp.
        /// </value>
        public DateTime Created { get; protected set; }

        /// <summary>
        /// Gets the row version.
        /// </summary>
        /// <value>The row version.</value>
        public RowVersion Version
        {
            get
            {
                // The version is built from LastModified on first read and then cached. Later
                // changes to LastModified through its protected setter do not change it.
                if (rowVersion == null)
                {
                    rowVersion = RowVersion.Create(LastModified);
                }
                return rowVersion;
            }
        }

        /// <summary>
        /// Gets the entity id.
        /// </summary>
        /// <value>
        /// The <see cref="EntityKeyString"/> that is the identifier.
        /// </value>
        public EntityKey Id { get; protected set; }

        /// <summary>
        /// Gets the parent id.
        /// </summary>
        /// <value>
        /// The <see cref="EntityKeyString"/> that is the identifier.
        /// </value>
        public EntityKey ParentId { get; set; }

        /// <summary>
        /// Gets the last modified timestamp. 
        /// </summary>
        /// <value>The last modified timestamp.</value>
        public DateTime LastModified { get; protected set; }
    }
}

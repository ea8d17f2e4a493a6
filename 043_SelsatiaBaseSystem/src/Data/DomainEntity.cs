using System;

namespace Selsatia.BaseSystem.Data
{
    /// <summary>
    /// A domain entity, that is an entity that is in a collection.
    /// </summary>
    public class DomainEntity : EntityBase, IDomainEntity
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DomainEntity"/> class.
        /// </summary>
        /// <param name="id">The entity id-</param>
        /// <param name="created">The created timestamp.</param>
        /// <param name="lastModified">The last modified timestamp.</param>
        /// <param name="url">The url to the entity.</param>
        /// <param name="collectionUid">The collection uid.</param>
        /// <param name="parentId">The parent id.</param>
        public DomainEntity(EntityKey id, DateTime created, DateTime lastModified, Uri url, string collectionUid, EntityKey parentId = null)
            : base(id, created, lastModified, url, parentId)
        {
            // The base constructor runs first: it rejects a null id or url and converts
            // lastModified to UTC. CollectionUid is stored unchecked and may be null.
            CollectionUid = collectionUid;
        }

        /// <summary>
        /// Gets or sets the collection identifier.
        /// </summary>
        /// <value>
        /// The collection identifier.
        /// </value>
        public string CollectionUid { get; set; }
    }
}

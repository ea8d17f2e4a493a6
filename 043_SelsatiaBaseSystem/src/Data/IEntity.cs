using System;

namespace Selsatia.BaseSystem.Data
{
    /// <summary>
    /// Represents an entity.
    /// </summary>
    public interface IEntity
    {
        /// <summary>
        /// Gets the unique id.
        /// </summary>
        EntityKey Id { get; }

        /// <summary>
        /// Gets or sets the parent unique id.
        /// </summary>
        EntityKey ParentId { get; set; }

        /// <summary>
        /// Gets the url.
        /// </summary>
        Uri Url { get; }

        /// <summary>
        /// Gets the created date.
        /// </summary>
        DateTime Created { get; }

        /// <summary>
        /// Gets the last modified date.
        /// </summary>
        DateTime LastModified { get; }
        /// <summary>
        /// Stored row version. Every member here is read-only except ParentId, which callers may
        /// reassign.
        /// </summary>
        RowVersion Version { get; }
    }
}

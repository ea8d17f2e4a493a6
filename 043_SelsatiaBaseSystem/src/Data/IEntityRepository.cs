using System;
using System.Collections.Generic;

namespace Selsatia.BaseSystem.Data
{
    /// <summary>
    /// Entity store contract: it enumerates entities, imports them, and owns resources released by
    /// Dispose. TEntityContent is output-only, so IEntityRepository&lt;X, string&gt; converts to
    /// IEntityRepository&lt;X, object&gt;.
    /// </summary>
    public interface IEntityRepository<TEntity, out TEntityContent> : IEnumerable<TEntity>, IEntityImport<TEntity>, IDisposable where TEntity : IEntity
    {
        /// <summary>
        /// Determines whether the specified id exists.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <returns>true or false</returns>
        bool Exists(EntityKey id);

        /// <summary>
        /// Gets the entity by identifier.
        /// </summary>
        /// <param name="id">The id.</param>
        TEntity GetById(EntityKey id);

        /// <summary>
        /// Gets the content.
        /// </summary>
        TEntityContent GetContent(EntityKey id);

        /// <summary>
        /// Determines the entity count
        /// </summary>
        int EntityCount();
        /// <summary>
        /// Destroy/Drop/Delete repository
        /// </summary>
        void Delete();

        /// <summary>
        /// Determines the entity ids
        /// </summary>
        IEnumerable<EntityKey> GetEntityIds();
        /// <summary>
        /// Create repository
        /// </summary>
        void Create(bool overwriteExisting);
    }
}

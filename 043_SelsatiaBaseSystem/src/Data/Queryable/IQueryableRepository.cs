using System.Collections.Generic;

namespace Selsatia.BaseSystem.Data.Queryable
{
    /// <summary>
    /// Read contract shared by repositories; Get may return no entities.
    /// </summary>
    public interface IQueryableRepository<TEntity>
	{
        /// <summary>
        /// Determines whether the specified id exists.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <returns>true or false</returns>
        bool Exists(EntityKey id);


        /// <summary>
        /// Gets all entities with the specifed uid, uri or parent uid, that satisfies the 
        /// specified query.
        /// </summary>
        /// <param name="query">The query.</param>
        IEnumerable<TEntity> Get(IQuery query);
    }
}
